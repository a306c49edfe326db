// 替身：Photon 的游戏服务器，进程内的简单实现：一个大厅和其中的房间都在内存里；回调排队，在下一帧（FrameLoop.OnFrame）发出。
// 本机是唯一真实的客户端。测试可用这里的公开方法扮演别的玩家（如建班级房间的老师），并从 RpcSent / EventSent 看到发给他们的消息。
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Pun
{
    public static class PhotonServer
    {
        private static readonly List<Room> rooms = new List<Room>();
        private static readonly List<Action> queue = new List<Action>();
        private static readonly List<Room> dirty = new List<Room>();

        static PhotonServer() { FrameLoop.OnFrame += (dt, unscaled) => Pump(); }

        /// <summary>发给别的（模拟的）玩家的 RPC：收件人、PhotonView、方法名、参数。</summary>
        public static event Action<Player, PhotonView, string, object[]> RpcSent;
        /// <summary>发给别的（模拟的）玩家的 RaiseEvent：收件人、事件码、内容。</summary>
        public static event Action<Player, byte, object> EventSent;

        /// <summary>大厅里现有的房间。</summary>
        public static IReadOnlyList<Room> Rooms => rooms;

        // ---------- 扮演别的玩家 ----------
        /// <summary>别的玩家建一个房间（他是主客户端）；大厅里的本机收到列表更新。</summary>
        public static Room CreateRoom(string name, RoomOptions options = null, string nickName = "Teacher", string userId = null)
        {
            if (Find(name) != null) throw new InvalidOperationException("room exists: " + name);
            var room = AddRoom(name, options);
            AddPlayer(room, nickName, userId);
            return room;
        }

        /// <summary>别的玩家进入房间；本机在其中时收到 OnPlayerEnteredRoom。</summary>
        public static Player AddPlayer(Room room, string nickName, string userId = null)
        {
            var p = new Player(false, nickName, userId ?? Guid.NewGuid().ToString());
            Join(room, p);
            return p;
        }

        /// <summary>别的玩家离开房间；本机在其中时收到 OnPlayerLeftRoom（他是主客户端时还有 OnMasterClientSwitched）。</summary>
        public static void RemovePlayer(Player player) { if (!player.IsLocal) Leave(player); }

        /// <summary>别的玩家对本机的 PhotonView 调用 RPC（下一帧执行）。</summary>
        public static void Rpc(Player sender, PhotonView view, string method, params object[] args) =>
            Post(() => { if (PhotonNetwork.InRoom && PhotonNetwork.CurrentRoom == sender.room) view.Execute(method, args ?? new object[0], sender); });

        /// <summary>别的玩家向本机发事件（下一帧 IOnEventCallback.OnEvent）。</summary>
        public static void RaiseEvent(Player sender, byte code, object content) => Deliver(sender, PhotonNetwork.LocalPlayer, code, content);

        /// <summary>清空房间、排队的回调与客户端状态（测试之间用）。</summary>
        public static void Reset()
        {
            rooms.Clear(); queue.Clear(); dirty.Clear();
            PhotonNetwork.ResetClient();
        }

        // ---------- 内部 ----------
        internal static void Post(Action a) => queue.Add(a);

        private static void Pump()
        {
            var now = queue.ToArray();
            queue.Clear();
            foreach (var a in now)
                try { a(); } catch (Exception ex) { Debug.LogException(ex); }
            foreach (var r in rooms.Where(r => r.Players.Count == 0 && r.emptySince >= 0 && Time.time - r.emptySince >= r.emptyTtl / 1000f).ToList())
                Remove(r);
            if (dirty.Count == 0) return;
            var changed = dirty.Select(r => r.Snapshot()).ToList();
            dirty.Clear();
            if (PhotonNetwork.InLobby) PhotonNetwork.Raise<ILobbyCallbacks>(c => c.OnRoomListUpdate(new List<RoomInfo>(changed)));
        }

        internal static Room Find(string name) => rooms.FirstOrDefault(r => r.Name == name);
        internal static List<RoomInfo> Listing() => rooms.Select(r => r.Snapshot()).Where(i => !i.RemovedFromList).ToList();
        internal static void Touch(Room room) { if (!dirty.Contains(room)) dirty.Add(room); }

        internal static Room AddRoom(string name, RoomOptions options)
        {
            var room = new Room(name, options);
            rooms.Add(room);
            Touch(room);
            return room;
        }

        private static void Remove(Room room)
        {
            room.removed = true;
            rooms.Remove(room);
            Touch(room);
        }

        internal static void Join(Room room, Player p)
        {
            p.ActorNumber = room.nextActor++;
            p.room = room;
            room.Players[p.ActorNumber] = p;
            if (room.Players.Count == 1) room.MasterClientId = p.ActorNumber;
            room.emptySince = -1f;
            Touch(room);
            if (!p.IsLocal) RaiseInRoom(room, c => c.OnPlayerEnteredRoom(p));
        }

        internal static void Leave(Player p)
        {
            var room = p.room;
            if (room == null) return;
            room.Players.Remove(p.ActorNumber);
            p.room = null;
            Touch(room);
            if (room.Players.Count == 0)
            {
                if (room.emptyTtl > 0) room.emptySince = Time.time; else Remove(room);
                return;
            }
            if (room.MasterClientId == p.ActorNumber)
            {
                var master = room.GetPlayer(room.MasterClientId = room.Players.Keys.Min());
                RaiseInRoom(room, c => c.OnMasterClientSwitched(master));
            }
            if (!p.IsLocal) RaiseInRoom(room, c => c.OnPlayerLeftRoom(p));
        }

        internal static void RoomPropertiesChanged(Room room, Hashtable changed)
        {
            Touch(room);
            RaiseInRoom(room, c => c.OnRoomPropertiesUpdate(changed));
        }

        internal static void PlayerPropertiesChanged(Player p, Hashtable changed)
        {
            var room = p.room;
            RaiseInRoom(room, c => { if (p.room == room) c.OnPlayerPropertiesUpdate(p, changed); });
        }

        /// <summary>下一帧向 IInRoomCallbacks 发回调，若本机那时还在该房间里。</summary>
        private static void RaiseInRoom(Room room, Action<IInRoomCallbacks> call) =>
            Post(() => { if (PhotonNetwork.InRoom && PhotonNetwork.CurrentRoom == room) PhotonNetwork.Raise(call); });

        internal static void Deliver(Player sender, Player to, PhotonView view, string method, object[] args) =>
            Post(() =>
            {
                if (!to.IsLocal) RpcSent?.Invoke(to, view, method, args);
                else if (PhotonNetwork.InRoom && PhotonNetwork.CurrentRoom == sender.room) view.Execute(method, args, sender);
            });

        internal static void Deliver(Player sender, Player to, byte code, object content) =>
            Post(() =>
            {
                if (!to.IsLocal) EventSent?.Invoke(to, code, content);
                else if (PhotonNetwork.InRoom && PhotonNetwork.CurrentRoom == sender.room)
                    PhotonNetwork.Raise<IOnEventCallback>(c => c.OnEvent(new EventData { Code = code, CustomData = content, Sender = sender.ActorNumber }));
            });
    }
}
