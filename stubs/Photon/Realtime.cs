// 替身：Photon PUN 2 的数据类型（ExitGames.Client.Photon 与 Photon.Realtime）：Hashtable、Player、RoomInfo/Room、选项、枚举与回调接口。
// 进程内的简单实现，房间与大厅的逻辑在 Server.cs 的 PhotonServer 里。
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon 的属性表：缺的键读作 null。</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }
        public Hashtable(int capacity) : base(capacity) { }
        public new object this[object key]
        {
            get => key != null && TryGetValue(key, out var v) ? v : null;
            set => base[key] = value;
        }

        /// <summary>并入 changes（值为 null 的键被删除），返回所并入的副本。</summary>
        internal Hashtable Merge(Hashtable changes)
        {
            var copy = new Hashtable();
            if (changes == null) return copy;
            foreach (var kv in changes)
            {
                if (kv.Key == null) continue;
                copy[kv.Key] = kv.Value;
                if (kv.Value == null) Remove(kv.Key); else this[kv.Key] = kv.Value;
            }
            return copy;
        }

        public override string ToString() => "{" + string.Join(", ", this.Select(kv => kv.Key + "=" + kv.Value)) + "}";
    }

    public struct SendOptions
    {
        public bool Reliability;
        public static readonly SendOptions SendReliable = new SendOptions { Reliability = true };
        public static readonly SendOptions SendUnreliable = new SendOptions { Reliability = false };
    }

    /// <summary>RaiseEvent 送到的事件。</summary>
    public class EventData
    {
        public byte Code { get; set; }
        public object CustomData { get; set; }
        public int Sender { get; set; }
    }
}

namespace Photon.Realtime
{
    using Hashtable = ExitGames.Client.Photon.Hashtable;

    /// <summary>
    /// Fewer states than Photon's ClientState, which also has name-server, authentication and
    /// game-server states, so the numeric values of the shared names differ as well.
    /// </summary>
    public enum ClientState
    {
        PeerCreated, ConnectingToMasterServer, ConnectedToMasterServer, JoiningLobby, JoinedLobby,
        Joining, Joined, Leaving, Disconnecting, Disconnected
    }

    /// <summary>
    /// Only some of Photon's disconnect causes; the real enum also has others, such as
    /// MaxCcuReached and InvalidRegion.
    /// </summary>
    public enum DisconnectCause
    {
        None, ExceptionOnConnect, Exception, ServerTimeout, ClientTimeout,
        DisconnectByServerLogic, DisconnectByServerReasonUnknown, DisconnectByClientLogic
    }

    public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }

    public enum ReceiverGroup : byte { Others = 0, All = 1, MasterClient = 2 }

    /// <summary>服务器答复的错误码（OnCreateRoomFailed / OnJoinRoomFailed 的 returnCode）。</summary>
    public static class ErrorCode
    {
        public const short GameIdAlreadyExists = 32766;
        public const short GameFull = 32765;
        public const short GameClosed = 32764;
        public const short GameDoesNotExist = 32758;
    }

    public class TypedLobby
    {
        public string Name;
        public LobbyType Type;
        public static readonly TypedLobby Default = new TypedLobby();
        public TypedLobby() { Name = ""; }
        public TypedLobby(string name, LobbyType type) { Name = name ?? ""; Type = type; }
        public bool IsDefault => string.IsNullOrEmpty(Name);
        public override string ToString() => $"lobby '{Name}'[{Type}]";
    }

    public class AuthenticationValues
    {
        public string UserId { get; set; }
        public AuthenticationValues() { }
        public AuthenticationValues(string userId) { UserId = userId; }
    }

    public class RoomOptions
    {
        public int MaxPlayers;
        public bool IsVisible = true;
        public bool IsOpen = true;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby = new string[0];
        /// <summary>房间空了之后还保留多少毫秒（0：立即关闭）。</summary>
        public int EmptyRoomTtl;
        public int PlayerTtl;
        public bool PublishUserId;
        public bool CleanupCacheOnLeave = true;
    }

    /// <summary>
    /// Carries only the receiver group and the target actors; Photon's RaiseEventOptions also has
    /// caching, interest-group and flag options.
    /// </summary>
    public class RaiseEventOptions
    {
        public static readonly RaiseEventOptions Default = new RaiseEventOptions();
        public ReceiverGroup Receivers;
        public int[] TargetActors;
    }

    public class Player
    {
        internal Room room;
        internal Player(bool isLocal, string nickName, string userId) { IsLocal = isLocal; NickName = nickName ?? ""; UserId = userId; }
        public int ActorNumber { get; internal set; } = -1;
        public bool IsLocal { get; }
        public string NickName { get; set; }
        public string UserId { get; internal set; }
        public Hashtable CustomProperties { get; } = new Hashtable();
        public bool IsMasterClient => room != null && room.MasterClientId == ActorNumber;

        /// <summary>设置玩家属性；在房间里时，房间中的客户端收到 OnPlayerPropertiesUpdate。</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedProperties = null)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0) return false;
            // expectedProperties is compared here against the local copy, and a mismatch returns
            // false at once. In Photon the server does this check, so the return value there only
            // says whether the request could be sent.
            if (expectedProperties != null && expectedProperties.Any(kv => !Equals(CustomProperties[kv.Key], kv.Value))) return false;
            var changed = CustomProperties.Merge(propertiesToSet);
            if (room != null) PhotonServer.PlayerPropertiesChanged(this, changed);
            return true;
        }

        public override string ToString() => $"#{ActorNumber:00} '{NickName}'";
    }

    /// <summary>大厅列表里的房间信息（Room 的快照）。同名即相等。</summary>
    public class RoomInfo
    {
        internal int maxPlayers, playerCount;
        internal bool isOpen = true, isVisible = true;
        internal RoomInfo(string name) { Name = name; }
        public string Name { get; }
        public bool RemovedFromList { get; internal set; }
        public virtual int PlayerCount => playerCount;
        public int MaxPlayers => maxPlayers;
        public bool IsOpen => isOpen;
        public bool IsVisible => isVisible;
        public Hashtable CustomProperties { get; } = new Hashtable();
        public override bool Equals(object other) => other is RoomInfo r && r.Name == Name;
        public override int GetHashCode() => Name?.GetHashCode() ?? 0;
        public override string ToString() => $"Room: '{Name}' {(isVisible ? "visible" : "hidden")},{(isOpen ? "open" : "closed")} {PlayerCount}/{maxPlayers} players.";
    }

    /// <summary>房间本身（服务器上的那一个，进入后即 PhotonNetwork.CurrentRoom）。</summary>
    public class Room : RoomInfo
    {
        internal readonly string[] lobbyProps;
        internal readonly int emptyTtl;
        internal int nextActor = 1;
        internal float emptySince = -1f;
        internal bool removed;

        internal Room(string name, RoomOptions options) : base(name)
        {
            options = options ?? new RoomOptions();
            maxPlayers = options.MaxPlayers; isOpen = options.IsOpen; isVisible = options.IsVisible;
            CustomProperties.Merge(options.CustomRoomProperties);
            lobbyProps = options.CustomRoomPropertiesForLobby ?? new string[0];
            emptyTtl = options.EmptyRoomTtl;
        }

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public override int PlayerCount => Players.Count;
        public int MasterClientId { get; internal set; }
        public string[] PropertiesListedInLobby => lobbyProps;
        public new int MaxPlayers { get => maxPlayers; set { maxPlayers = value; PhotonServer.Touch(this); } }
        public new bool IsOpen { get => isOpen; set { isOpen = value; PhotonServer.Touch(this); } }
        public new bool IsVisible { get => isVisible; set { isVisible = value; PhotonServer.Touch(this); } }
        public Player GetPlayer(int id) => Players.TryGetValue(id, out var p) ? p : null;

        /// <summary>设置房间属性；房间中的客户端收到 OnRoomPropertiesUpdate，大厅里的收到列表更新。</summary>
        public bool SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedProperties = null)
        {
            if (propertiesToSet == null || propertiesToSet.Count == 0 || removed) return false;
            // Does the same local compare-and-set as Player.SetCustomProperties, where Photon
            // leaves the check to the server.
            if (expectedProperties != null && expectedProperties.Any(kv => !Equals(CustomProperties[kv.Key], kv.Value))) return false;
            PhotonServer.RoomPropertiesChanged(this, CustomProperties.Merge(propertiesToSet));
            return true;
        }

        internal RoomInfo Snapshot()
        {
            var info = new RoomInfo(Name) { maxPlayers = maxPlayers, isOpen = isOpen, isVisible = isVisible, playerCount = PlayerCount };
            info.RemovedFromList = removed || !isOpen || !isVisible || (maxPlayers > 0 && PlayerCount >= maxPlayers);
            foreach (var k in lobbyProps) if (CustomProperties.ContainsKey(k)) info.CustomProperties[k] = CustomProperties[k];
            return info;
        }
    }

    // ---------- 回调接口（PhotonNetwork.AddCallbackTarget 登记的对象收到） ----------
    public class RegionHandler { }
    public class FriendInfo { public string UserId; public bool IsOnline; public string Room; }
    public class TypedLobbyInfo : TypedLobby { public int PlayerCount; public int RoomCount; }

    public interface IConnectionCallbacks
    {
        void OnConnected();
        void OnConnectedToMaster();
        void OnDisconnected(DisconnectCause cause);
        void OnRegionListReceived(RegionHandler regionHandler);
        void OnCustomAuthenticationResponse(Dictionary<string, object> data);
        void OnCustomAuthenticationFailed(string debugMessage);
    }

    public interface ILobbyCallbacks
    {
        void OnJoinedLobby();
        void OnLeftLobby();
        void OnRoomListUpdate(List<RoomInfo> roomList);
        void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyStatistics);
    }

    public interface IMatchmakingCallbacks
    {
        void OnFriendListUpdate(List<FriendInfo> friendList);
        void OnCreatedRoom();
        void OnCreateRoomFailed(short returnCode, string message);
        void OnJoinedRoom();
        void OnJoinRoomFailed(short returnCode, string message);
        void OnJoinRandomFailed(short returnCode, string message);
        void OnLeftRoom();
    }

    public interface IInRoomCallbacks
    {
        void OnPlayerEnteredRoom(Player newPlayer);
        void OnPlayerLeftRoom(Player otherPlayer);
        void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged);
        void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps);
        void OnMasterClientSwitched(Player newMasterClient);
    }

    public interface IOnEventCallback
    {
        void OnEvent(ExitGames.Client.Photon.EventData photonEvent);
    }
}
