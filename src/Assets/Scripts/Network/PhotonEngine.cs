/*
 * Wraps Photon PUN connection, lobby and room calls behind one component. Each callback it
 * overrides is forwarded to whichever BaseCallback is in Callback, and dropped when none is set.
 * Connect must run before JoinLobby, because it stores the school used as the lobby name; it also
 * sets the user id, nickname and player properties before connecting. Custom events with
 * MessageEventCode arrive through OnEvent and go to the teacher or student handler, depending on
 * whether the sender is the room's master client.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;

namespace new_Engine
{
    /// <summary>
    /// Photon 连接管理
    /// </summary>
    public class PhotonEngine : MonoBehaviourPunCallbacks, IOnEventCallback
    {
        /// <summary>
        /// Assigned in Awake, so the most recently awakened instance wins. It is null until one
        /// exists.
        /// </summary>
        public static PhotonEngine Instance;

        /// <summary>
        /// 当前游戏回调对象（BaseCallback.Start 设置）
        /// </summary>
        public BaseCallback Callback { get; set; }

        /// <summary>
        /// 老师/学生发来消息的事件码：内容为 { 消息类型, 消息1, 消息2 }
        /// </summary>
        public const byte MessageEventCode = 1;

        //学校：大厅名
        private string _school;

        void Awake()
        {
            Instance = this;
        }

        //连接服务器
        public void Connect(string school, string username, string account, string type)
        {
            _school = school;
            // The account becomes the Photon user id. RejoinRoom needs the same user id as the
            // earlier session.
            PhotonNetwork.AuthValues = new AuthenticationValues(account);
            PhotonNetwork.NickName = username;
            // Set while not yet connected, these properties belong to the local player and go out
            // with it when it joins a room.
            PhotonNetwork.SetPlayerCustomProperties(new Hashtable
            {
                { Singleton<PropertyKey>.Instance.Account_Type, type },
                { Singleton<PropertyKey>.Instance.Username, username },
            });
            // The outcome arrives later through the OnConnectedToMaster or OnDisconnected
            // overrides below.
            PhotonNetwork.ConnectUsingSettings();
        }

        public bool IsConnected()
        {
            return PhotonNetwork.IsConnected;
        }

        public void DisConnected()
        {
            PhotonNetwork.Disconnect();
        }

        #region 大厅
        public bool InLobby()
        {
            return PhotonNetwork.InLobby;
        }

        public void JoinLobby()
        {
            // Uses the school stored by Connect, or null if Connect never ran.
            PhotonNetwork.JoinLobby(new TypedLobby(_school, LobbyType.Default));
        }

        public TypedLobby GetCurrentLobby()
        {
            return PhotonNetwork.CurrentLobby;
        }
        #endregion

        #region 房间
        public bool InRoom()
        {
            return PhotonNetwork.InRoom;
        }

        public Room GetCurrentRoom()
        {
            return PhotonNetwork.CurrentRoom;
        }

        public void LeaveRoom()
        {
            PhotonNetwork.LeaveRoom();
        }

        //学生进入班级房间
        public void StudentEnterClassRoom(string room)
        {
            // Entering a class room and joining a game room make the same call; only the room name
            // passed in differs.
            PhotonNetwork.JoinRoom(room);
        }

        //学生加入游戏房间
        public void StudentJoinGameRoom(string room)
        {
            PhotonNetwork.JoinRoom(room);
        }

        //学生重新加入游戏房间
        public void StudentRejoinGameRoom(string room)
        {
            // RejoinRoom returns this user to its earlier place in the room instead of joining as
            // a new player.
            PhotonNetwork.RejoinRoom(room);
        }
        #endregion

        #region 回调：转给当前游戏回调对象
        /// <summary>
        /// Each override only forwards. Events that arrive while Callback is null are lost, and
        /// OnJoinedLobby maps to the differently named OnJoinLobby.
        /// </summary>
        public override void OnConnected() { Callback?.OnConnected(); }
        public override void OnConnectedToMaster() { Callback?.OnConnectedToMaster(); }
        public override void OnDisconnected(DisconnectCause cause) { Callback?.OnDisconnected(cause); }
        public override void OnJoinedLobby() { Callback?.OnJoinLobby(); }
        public override void OnRoomListUpdate(List<RoomInfo> roomList) { Callback?.OnRoomListUpdate(roomList); }
        public override void OnCreatedRoom() { Callback?.OnCreatedRoom(); }
        public override void OnCreateRoomFailed(short returnCode, string message) { Callback?.OnCreateRoomFailed(returnCode, message); }
        public override void OnJoinedRoom() { Callback?.OnJoinedRoom(); }
        public override void OnJoinRoomFailed(short returnCode, string message) { Callback?.OnJoinRoomFailed(returnCode, message); }
        public override void OnLeftRoom() { Callback?.OnLeftRoom(); }
        public override void OnPlayerEnteredRoom(Player newPlayer) { Callback?.OnPlayerEnteredRoom(newPlayer); }
        public override void OnPlayerLeftRoom(Player otherPlayer) { Callback?.OnPlayerLeftRoom(otherPlayer); }

        //老师（房间的主客户端）或学生发来的消息
        public void OnEvent(EventData photonEvent)
        {
            // Other event codes, and every event while no Callback is set, are ignored.
            if (photonEvent.Code != MessageEventCode || Callback == null) return;
            // Expects an object array of at least three elements. Another payload type throws on
            // the cast, a shorter array throws on indexing, and "as string" turns non-string
            // elements into null.
            object[] content = (object[])photonEvent.CustomData;
            string messageType = content[0] as string, message1 = content[1] as string, message2 = content[2] as string;
            // The sender is compared with the master client at the moment the event arrives, so
            // after a master switch the same sender's messages go to the other handler. Example:
            // master is actor 1 and the sender is actor 1 → MessageOfTeacher.
            if (PhotonNetwork.CurrentRoom.MasterClientId == photonEvent.Sender)
            {
                Callback.MessageOfTeacher(messageType, message1, message2);
            }
            else
            {
                Callback.MessageOfStudent(messageType, message1, message2);
            }
        }
        #endregion
    }
}
