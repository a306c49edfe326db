// 播放器的 teacher 命令：在线课堂里老师一端（RPCTool 的主机一端，老师的应用不在本程序里）。
// 老师是 Photon 替身（PhotonServer）里的另一个玩家：建班级/游戏房间、离开房间、发老师的 RPC 与消息；学生发给老师的 RPC 记在 Heard 里，播放器打印。
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using PhotonPlayer = Photon.Realtime.Player;

namespace Player
{
    public static class Teacher
    {
        /// <summary>
        /// The teacher's player in the room made by the last "room" command. It is null before any
        /// room and after "leave", and the rpc, message and leave commands all check it first.
        /// </summary>
        private static PhotonPlayer teacher;
        /// <summary>
        /// Makes sure the RpcSent handler is subscribed once. Repeated Run calls would otherwise
        /// add handlers that each record the same RPC again.
        /// </summary>
        private static bool listening;

        /// <summary>学生发给老师的 RPC，"方法(参数, ...)"，打印后清空。</summary>
        public static readonly List<string> Heard = new List<string>();

        public const string Usage = "usage: teacher room NAME [KEY=VALUE ...] | teacher rpc METHOD [ARG ...] | teacher message TYPE MSG1 MSG2 | teacher leave";

        public static string Run(string args)
        {
            if (!listening)
            {
                listening = true;
                // The handler compares against teacher when the event fires, so it follows
                // whichever room is current. Example: method "Answer" with args a and 2 is stored
                // as "Answer(a, 2)".
                PhotonServer.RpcSent += (to, view, method, a) => { if (to == teacher) Heard.Add(method + "(" + string.Join(", ", a) + ")"); };
            }
            // Empty entries are dropped, so "rpc  Foo" gives ["rpc", "Foo"]. Null args becomes an
            // empty list and returns Usage.
            var w = (args ?? "").Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return Usage;
            switch (w[0])
            {
                case "room":
                    {
                        if (w.Length < 2) return Usage;
                        var props = new Hashtable();
                        // Words without '=' are ignored. The split limit of 2 keeps later '=' in
                        // the value, so "k=a=b" stores k → "a=b". A repeated key keeps its last
                        // value.
                        foreach (var kv in w.Skip(2).Select(x => x.Split(new[] { '=' }, 2)).Where(x => x.Length == 2)) props[kv[0]] = kv[1];
                        // The old teacher is removed before the new room is created, so only one
                        // teacher player exists at a time.
                        if (teacher != null) PhotonServer.RemovePlayer(teacher);
                        // Every custom property key is also listed for the lobby. Player number 1
                        // of the new room, as returned by GetPlayer(1), becomes the teacher.
                        teacher = PhotonServer.CreateRoom(w[1], new RoomOptions { CustomRoomProperties = props, CustomRoomPropertiesForLobby = props.Keys.Cast<string>().ToArray() }).GetPlayer(1);
                        break;
                    }
                case "rpc":
                    {
                        // RPCs go through the first PhotonView the scene search returns.
                        var view = UnityEngine.Object.FindObjectOfType<PhotonView>();
                        // Only the first missing precondition is reported, checked in this order:
                        // room, then view, then method name.
                        if (teacher == null || view == null || w.Length < 2) return teacher == null ? "no teacher room" : view == null ? "no PhotonView" : Usage;
                        // Arguments are passed as the raw word strings, with no conversion to
                        // numbers.
                        PhotonServer.Rpc(teacher, view, w[1], w.Skip(2).Cast<object>().ToArray());
                        break;
                    }
                case "message":
                    if (teacher == null || w.Length < 4) return teacher == null ? "no teacher room" : Usage;
                    // Uses the event code and the three-element {type, msg1, msg2} layout that
                    // PhotonEngine.OnEvent reads. Words after w[3] are ignored.
                    PhotonServer.RaiseEvent(teacher, new_Engine.PhotonEngine.MessageEventCode, new object[] { w[1], w[2], w[3] });
                    break;
                case "leave":
                    if (teacher == null) return "no teacher room";
                    PhotonServer.RemovePlayer(teacher);
                    teacher = null;
                    break;
                default:
                    return Usage;
            }
            // Steps the frame loop only after a successful command. Every error path returns
            // before this line, and null means success.
            FrameLoop.Step();
            return null;
        }
    }
}
