// 替身：Photon PUN 2（Photon.Pun）的客户端一侧：PhotonNetwork、PhotonView 与 [PunRPC]、MonoBehaviourPunCallbacks。
// 进程内的简单实现，没有网络：本机是唯一真实的玩家；操作在下一帧（FrameLoop.OnFrame）完成并发出回调。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PunRPC : Attribute { }

    public enum RpcTarget { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

    public struct PhotonMessageInfo
    {
        public readonly Player Sender;
        public readonly PhotonView photonView;
        public readonly double SentServerTime;
        /// <summary>
        /// SentServerTime here is the local Time.time. In PUN it is the server timestamp in
        /// seconds, which can be compared with PhotonNetwork.Time.
        /// </summary>
        public PhotonMessageInfo(Player sender, PhotonView view) { Sender = sender; photonView = view; SentServerTime = Time.time; }
        public override string ToString() => $"[PhotonMessageInfo: Sender='{Sender}' Senttime={SentServerTime}]";
    }

    public static class PhotonNetwork
    {
        private static readonly List<object> targets = new List<object>();
        private static ClientState state = ClientState.PeerCreated;
        private static bool online;

        public static string GameVersion { get; set; }
        public static AuthenticationValues AuthValues { get; set; }
        /// <summary>
        /// This stub only stores the value. In PUN, true makes the other clients in the room load
        /// the scene that the master client loads with PhotonNetwork.LoadLevel.
        /// </summary>
        public static bool AutomaticallySyncScene { get; set; }
        public static ClientState NetworkClientState => state;
        public static bool IsConnected => online;
        public static bool IsConnectedAndReady => state == ClientState.ConnectedToMasterServer || state == ClientState.JoinedLobby || state == ClientState.Joined;
        public static bool InLobby => state == ClientState.JoinedLobby;
        public static bool InRoom => state == ClientState.Joined && CurrentRoom != null;
        public static TypedLobby CurrentLobby { get; private set; }
        public static Room CurrentRoom { get; private set; }
        public static Player LocalPlayer { get; private set; } = new Player(true, "", null);
        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        public static Player MasterClient => CurrentRoom?.GetPlayer(CurrentRoom.MasterClientId);
        public static bool IsMasterClient => InRoom && CurrentRoom.MasterClientId == LocalPlayer.ActorNumber;
        public static Player[] PlayerList => CurrentRoom == null ? new Player[0] : CurrentRoom.Players.Values.OrderBy(p => p.ActorNumber).ToArray();
        public static Player[] PlayerListOthers => PlayerList.Where(p => !p.IsLocal).ToArray();
        public static int CountOfRooms => PhotonServer.Rooms.Count;

        // ---------- 回调对象 ----------
        public static void AddCallbackTarget(object target) { if (target != null && !targets.Contains(target)) targets.Add(target); }
        public static void RemoveCallbackTarget(object target) => targets.Remove(target);

        internal static void Raise<T>(Action<T> call) where T : class
        {
            foreach (var t in targets.ToArray())
            {
                if (t is UnityEngine.Object o && o == null) { targets.Remove(t); continue; }
                if (t is T c)
                    try { call(c); } catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        // ---------- 连接与大厅 ----------
        public static bool ConnectUsingSettings()
        {
            if (state != ClientState.PeerCreated && state != ClientState.Disconnected)
            { Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state); return false; }
            state = ClientState.ConnectingToMasterServer;
            PhotonServer.Post(() =>
            {
                if (state != ClientState.ConnectingToMasterServer) return;
                LocalPlayer.UserId = AuthValues?.UserId ?? LocalPlayer.UserId ?? Guid.NewGuid().ToString();
                state = ClientState.ConnectedToMasterServer;
                online = true;
                Raise<IConnectionCallbacks>(c => c.OnConnected());
                Raise<IConnectionCallbacks>(c => c.OnConnectedToMaster());
            });
            return true;
        }

        public static void Disconnect()
        {
            if (state == ClientState.PeerCreated || state == ClientState.Disconnected || state == ClientState.Disconnecting) return;
            state = ClientState.Disconnecting;
            PhotonServer.Post(() =>
            {
                bool wasInRoom = CurrentRoom != null;
                LeaveCurrentRoom();
                state = ClientState.Disconnected;
                online = false;
                if (wasInRoom) Raise<IMatchmakingCallbacks>(c => c.OnLeftRoom());
                Raise<IConnectionCallbacks>(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic));
            });
        }

        public static bool JoinLobby() => JoinLobby(null);
        public static bool JoinLobby(TypedLobby typedLobby)
        {
            if (state != ClientState.ConnectedToMasterServer && state != ClientState.JoinedLobby)
            { Debug.LogWarning("JoinLobby() failed. Can only join a lobby when connected to the Master Server. Current state: " + state); return false; }
            state = ClientState.JoiningLobby;
            PhotonServer.Post(() =>
            {
                if (state != ClientState.JoiningLobby) return;
                state = ClientState.JoinedLobby;
                CurrentLobby = typedLobby ?? TypedLobby.Default;
                Raise<ILobbyCallbacks>(c => c.OnJoinedLobby());
                var list = PhotonServer.Listing();
                Raise<ILobbyCallbacks>(c => c.OnRoomListUpdate(new List<RoomInfo>(list)));
            });
            return true;
        }

        public static bool LeaveLobby()
        {
            if (state != ClientState.JoinedLobby) return false;
            state = ClientState.ConnectedToMasterServer;
            PhotonServer.Post(() => Raise<ILobbyCallbacks>(c => c.OnLeftLobby()));
            return true;
        }

        // ---------- 房间 ----------
        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null, string[] expectedUsers = null) =>
            Matchmake("CreateRoom", roomName, true, false, roomOptions);

        public static bool JoinRoom(string roomName, string[] expectedUsers = null) => Matchmake("JoinRoom", roomName, false, true, null);

        /// <summary>
        /// typedLobby and expectedUsers are ignored here, as in CreateRoom and JoinRoom. In PUN
        /// they choose the lobby that lists the room and reserve slots for the named users.
        /// </summary>
        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers = null) =>
            Matchmake("JoinOrCreateRoom", roomName, true, true, roomOptions);

        /// <summary>替身中与 JoinRoom 相同（不模拟离线保留的玩家）。</summary>
        public static bool RejoinRoom(string roomName) => Matchmake("RejoinRoom", roomName, false, true, null);

        private static bool Matchmake(string op, string roomName, bool create, bool join, RoomOptions options)
        {
            if (state != ClientState.ConnectedToMasterServer && state != ClientState.JoinedLobby)
            { Debug.LogError(op + " failed. Client is on GameServer or not connected (must be connected to the Master Server). Current state: " + state); return false; }
            if (join && string.IsNullOrEmpty(roomName)) { Debug.LogError(op + " failed. A roomname is required."); return false; }
            var before = state;
            state = ClientState.Joining;
            PhotonServer.Post(() =>
            {
                if (state != ClientState.Joining) return;
                var name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
                var room = PhotonServer.Find(name);
                if (room == null && create) { Enter(PhotonServer.AddRoom(name, options), true); return; }
                short code; string msg;
                if (!join) { code = ErrorCode.GameIdAlreadyExists; msg = "A game with the specified id already exist."; }
                else if (room == null) { code = ErrorCode.GameDoesNotExist; msg = "Game does not exist"; }
                else if (!room.IsOpen) { code = ErrorCode.GameClosed; msg = "Game closed"; }
                else if (room.MaxPlayers > 0 && room.PlayerCount >= room.MaxPlayers) { code = ErrorCode.GameFull; msg = "Game full"; }
                else { Enter(room, false); return; }
                state = before;
                if (!join) Raise<IMatchmakingCallbacks>(c => c.OnCreateRoomFailed(code, msg));
                else Raise<IMatchmakingCallbacks>(c => c.OnJoinRoomFailed(code, msg));
            });
            return true;
        }

        private static void Enter(Room room, bool created)
        {
            PhotonServer.Join(room, LocalPlayer);
            CurrentRoom = room;
            state = ClientState.Joined;
            if (created) Raise<IMatchmakingCallbacks>(c => c.OnCreatedRoom());
            Raise<IMatchmakingCallbacks>(c => c.OnJoinedRoom());
        }

        private static void LeaveCurrentRoom()
        {
            if (CurrentRoom == null) return;
            PhotonServer.Leave(LocalPlayer);
            LocalPlayer.ActorNumber = -1;
            CurrentRoom = null;
        }

        /// <summary>离开房间：下一帧 OnLeftRoom，再下一帧回到主服务器（OnConnectedToMaster）。</summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            // becomeInactive is ignored here. In PUN, true together with a room PlayerTtl keeps
            // the player inactive in the room so that it can rejoin.
            if (!InRoom) { Debug.LogWarning("PhotonNetwork.LeaveRoom() failed. Not in a room. Current state: " + state); return false; }
            state = ClientState.Leaving;
            PhotonServer.Post(() =>
            {
                if (state != ClientState.Leaving) return;
                LeaveCurrentRoom();
                state = ClientState.ConnectingToMasterServer;
                Raise<IMatchmakingCallbacks>(c => c.OnLeftRoom());
                PhotonServer.Post(() =>
                {
                    if (state != ClientState.ConnectingToMasterServer) return;
                    state = ClientState.ConnectedToMasterServer;
                    Raise<IConnectionCallbacks>(c => c.OnConnectedToMaster());
                });
            });
            return true;
        }

        public static bool SetPlayerCustomProperties(Hashtable customProperties)
        {
            if (customProperties == null) { LocalPlayer.CustomProperties.Clear(); return true; }
            return LocalPlayer.SetCustomProperties(customProperties);
        }

        // ---------- 消息 ----------
        public static bool RaiseEvent(byte eventCode, object eventContent, RaiseEventOptions raiseEventOptions, SendOptions sendOptions)
        {
            if (!InRoom) { Debug.LogWarning("RaiseEvent(" + eventCode + ") failed. Your event is not being sent! Check if your are in a Room"); return false; }
            // Event caching, interest groups and sendOptions have no effect here. In PUN, caching
            // options store events on the server for players who join later.
            var o = raiseEventOptions ?? RaiseEventOptions.Default;
            var room = CurrentRoom;
            IEnumerable<Player> to = o.TargetActors != null ? o.TargetActors.Select(room.GetPlayer)
                : o.Receivers == ReceiverGroup.All ? PlayerList
                : o.Receivers == ReceiverGroup.MasterClient ? new[] { MasterClient }
                : PlayerListOthers;
            foreach (var p in to.Where(p => p != null).ToList())
                PhotonServer.Deliver(LocalPlayer, p, eventCode, eventContent);
            return true;
        }

        internal static void Rpc(PhotonView view, string method, RpcTarget target, Player player, object[] args)
        {
            if (!InRoom) { Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + method + "\" gets executed locally only, if at all."); return; }
            args = args ?? new object[0];
            bool viaServer = target == RpcTarget.AllViaServer || target == RpcTarget.AllBufferedViaServer;
            // The Buffered targets act like All and Others here. In PUN they also store the call
            // on the server, so players who join later still run it.
            IEnumerable<Player> to = player != null ? new[] { player }
                : target == RpcTarget.MasterClient ? new[] { MasterClient }
                : target == RpcTarget.Others || target == RpcTarget.OthersBuffered ? PlayerListOthers
                : PlayerList;
            foreach (var p in to.Where(p => p != null).ToList())
            {
                if (p.IsLocal && !viaServer) view.Execute(method, args, LocalPlayer);
                else PhotonServer.Deliver(LocalPlayer, p, view, method, args);
            }
        }

        internal static void ResetClient()
        {
            state = ClientState.PeerCreated;
            online = false;
            CurrentRoom = null; CurrentLobby = null;
            LocalPlayer = new Player(true, LocalPlayer.NickName, null);
            targets.RemoveAll(t => t is UnityEngine.Object o && o == null);
        }
    }

    public class PhotonView : MonoBehaviour
    {
        public int ViewID { get; set; }
        /// <summary>场景里的 PhotonView 归主客户端所有。</summary>
        public Player Owner => PhotonNetwork.MasterClient;
        /// <summary>
        /// In this stub, Owner is the master client for every view. In PUN, a view made by
        /// PhotonNetwork.Instantiate belongs to the player who created it, and IsMine is true on
        /// that player's client.
        /// </summary>
        public bool IsMine => Owner == null || Owner.IsLocal;

        public static PhotonView Get(Component component) => component.GetComponent<PhotonView>();
        public static PhotonView Get(GameObject gameObj) => gameObj.GetComponent<PhotonView>();

        public void RPC(string methodName, RpcTarget target, params object[] parameters) => PhotonNetwork.Rpc(this, methodName, target, null, parameters);
        public void RPC(string methodName, Player targetPlayer, params object[] parameters) => PhotonNetwork.Rpc(this, methodName, RpcTarget.All, targetPlayer, parameters);

        /// <summary>在本机执行：本对象每个 MonoBehaviour 上名为 method、参数相符的 [PunRPC] 方法（末尾可带 PhotonMessageInfo）。</summary>
        internal void Execute(string method, object[] args, Player sender)
        {
            if (this == null) return;
            bool found = false;
            foreach (var mb in GetComponents<MonoBehaviour>())
            {
                var call = FindRpc(mb.GetType(), method, args, new PhotonMessageInfo(sender, this), out var mi);
                if (mi == null) continue;
                found = true;
                try { if (mi.Invoke(mb, call) is IEnumerator e) mb.StartCoroutine(e); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            }
            if (!found)
                Debug.LogError($"PhotonView with ID {ViewID} has no (non-static) method \"{method}\" marked with the [PunRPC](C#) property! Args: " +
                               string.Join(", ", args.Select(a => a?.GetType().Name ?? "null")));
        }

        private static object[] FindRpc(Type type, string method, object[] args, PhotonMessageInfo info, out MethodInfo found)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != method || !mi.IsDefined(typeof(PunRPC), true)) continue;
                    var ps = mi.GetParameters();
                    bool withInfo = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
                    int n = withInfo ? ps.Length - 1 : ps.Length;
                    if (n != args.Length) continue;
                    bool fits = true;
                    for (int i = 0; i < n && fits; i++)
                        fits = args[i] == null ? !ps[i].ParameterType.IsValueType || Nullable.GetUnderlyingType(ps[i].ParameterType) != null
                                               : ps[i].ParameterType.IsInstanceOfType(args[i]);
                    if (!fits) continue;
                    found = mi;
                    return withInfo ? args.Concat(new object[] { info }).ToArray() : args;
                }
            found = null;
            return null;
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    /// <summary>启用时登记为回调对象，停用时注销；各回调都是空的虚方法。</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun, IConnectionCallbacks, ILobbyCallbacks, IMatchmakingCallbacks, IInRoomCallbacks
    {
        public virtual void OnEnable() => PhotonNetwork.AddCallbackTarget(this);
        public virtual void OnDisable() => PhotonNetwork.RemoveCallbackTarget(this);

        public virtual void OnConnected() { }
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnRegionListReceived(RegionHandler regionHandler) { }
        public virtual void OnCustomAuthenticationResponse(Dictionary<string, object> data) { }
        public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnLeftLobby() { }
        public virtual void OnRoomListUpdate(List<RoomInfo> roomList) { }
        public virtual void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyStatistics) { }
        public virtual void OnFriendListUpdate(List<FriendInfo> friendList) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
    }
}
