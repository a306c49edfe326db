/*
 * Base component for network callback handlers: on Start it assigns itself to
 * PhotonEngine.Instance.Callback. Every hook below, for connection, room, lobby, player and
 * teacher or student message events, is an empty virtual method that a subclass overrides as
 * needed.
 */
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using new_Engine;

/// <summary>
/// 游戏回调基类
/// </summary>
public class BaseCallback : MonoBehaviour
{
    /// <summary>
    /// Subclasses that override Start must call base.Start(); otherwise this object is never
    /// assigned as the engine's callback and its overrides are not reached through it.
    /// </summary>
    protected virtual void Start()
    {
        //设置当前游戏回调对象
        PhotonEngine.Instance.Callback = this;
    }

   
  

    //已连接服务器
    public virtual void OnConnected()
    {
    }
    //已连接到Master
    public virtual void OnConnectedToMaster()
    {
    }
    //已断开连接
    public virtual void OnDisconnected(Photon.Realtime.DisconnectCause cause)
    {
    }


    //创建成功
    public virtual void OnCreatedRoom()
    {
    }
    //创建失败
    public virtual void OnCreateRoomFailed(short returnCode, string message)
    {
    }

    //游戏进入房间
    public virtual void OnJoinedRoom()
    {
    }
    //房间加入失败
    public virtual void OnJoinRoomFailed(short returnCode, string message)
    {
    }
    //游戏退出房间
    public virtual void OnLeftRoom()
    {
    }

    //有玩家进入房间
    public virtual void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
    {
    }
    //有玩家离开房间
    public virtual void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
    {
    }

    //进入大厅
    public virtual void OnJoinLobby()
    {
    }

    //房间列表更新
    public virtual void OnRoomListUpdate(List<Photon.Realtime.RoomInfo> roomList)
    {
    }
    public virtual void MessageOfTeacher(string messageType, string message1, string message2)
    {

    }
    public virtual void MessageOfStudent(string messageType, string message1, string message2)
    {

    }


}
