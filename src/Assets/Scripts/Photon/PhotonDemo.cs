/*
 * Test screen for the classroom flow over Photon. Login posts the account, the hashed password, a
 * timestamp, a derived key and the device id, and a successful reply is stored in loginData, which
 * OnConnectBtnClicked passes to PhotonEngine.Connect. The callback overrides append status lines
 * to infoText and join the lobby once the client reaches the master server. On a teacher JoinGame
 * message the room name is stored, isJoinGameRoom is set and the current room is left. A later
 * room-list update containing that name triggers the join, and OnJoinedRoom clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using new_Engine;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class PhotonDemo : BaseCallback
{
    private string url = "https://api.learning.example/aiapp_api_test.php?action=userLogin";

    public Text infoText;
    
    private LoginData loginData;
    private string classRoomName = "20300000000_2021春季班";
    private string gameRoom = "";
    //账号输入框
    public InputField _accountInput;
    //密码输入框
    public InputField _passwordInput;

    /// <summary>
    /// Set by a JoinGame message and cleared when any room is joined; while it is set, room-list
    /// updates are searched for gameRoom.
    /// </summary>
    private bool isJoinGameRoom = false;
    
    
    protected override void Start()
    {
        base.Start();
    }

    void Update()
    {
        
    }

    public void Login()
    {
        string account = _accountInput.text;
        string password = Tools.UserMd5(_passwordInput.text);
        string timeStamp = Tools.GetTimeStamp(true);
        // The key is Constants.TKsecretid joined with the same timestamp that is sent in the form,
        // then hashed through Tools.UserMd5.
        string sercretKey = Tools.UserMd5(Constants.TKsecretid + timeStamp);
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        WWWForm wForm = new WWWForm();
        wForm.AddField("safekey", sercretKey, Encoding.UTF8);
        wForm.AddField("timestamp", timeStamp, Encoding.UTF8);
        wForm.AddField("account", account, Encoding.UTF8);
        wForm.AddField("password", password, Encoding.UTF8);
        wForm.AddField("deviceid", deviceId, Encoding.UTF8);
        StartCoroutine(SendPost(wForm));
    }
    
    IEnumerator SendPost(WWWForm wForm)
    {
        WWW postData = new WWW(url, wForm);

        yield return postData;

        Debug.Log("[postData]-->" + postData.text);
        // On a request error loginData stays unset, so connecting must wait for a successful
        // login.
        if (postData.error != null)
        {
            Debug.Log(postData.error);
        }
        else
        {
            // Only the last line of the reply is read for errorinfo.errorid. An errorid of 1
            // counts as success, and then the full text is parsed into LoginData.
            string[] strs = postData.text.Split('\n');
            int errorid = Int32.Parse(JsonMapper.ToObject(strs[strs.Length - 1])["errorinfo"]["errorid"].ToString());
            if (errorid == 1)
            {
                loginData = JsonUtility.FromJson<LoginData>(postData.text);
                infoText.text += "登录成功  姓名：" + loginData.data.username + "  账号：" + loginData.data.account;
            }
        }
    }

    public void OnConnectBtnClicked()
    {
        // Needs a successful Login first, since loginData is only assigned there.
        PhotonEngine.Instance.Connect(loginData.data.school, loginData.data.username, loginData.data.account
        , loginData.data.type);
    }

    public void OnJoinRoomBtnClicked()
    {
        PhotonEngine.Instance.StudentEnterClassRoom(classRoomName);
    }

    public void OnLeaveGameBtnClicked()
    {
        PhotonEngine.Instance.LeaveRoom();
    }

    public void OnReJoinGameBtnClicked()
    {
        PhotonEngine.Instance.StudentRejoinGameRoom(gameRoom);
    }

    public override void OnConnected()
    {
        base.OnConnected();
        infoText.text += "\nConnected!!!";
    }

    public override void OnConnectedToMaster()
    {
        base.OnConnectedToMaster();
        infoText.text += "\n连接到主服务器";
        // Reports whether the client is already in a lobby, then calls JoinLobby either way.
        infoText.text += "\n" + (PhotonEngine.Instance.InLobby()
                                                  ? "当前在大厅" + PhotonEngine.Instance.GetCurrentLobby()
                                                  : "当前不在大厅，正在加入大厅");
        PhotonEngine.Instance.JoinLobby();
    }

    public override void OnJoinLobby()
    {
        base.OnJoinLobby();
        infoText.text += "\n已经加入大厅：" + PhotonEngine.Instance.GetCurrentLobby();
    }

    public override void OnJoinedRoom()
    {
        base.OnJoinedRoom();
        infoText.text += "\n已经加入房间：" + PhotonEngine.Instance.GetCurrentRoom();
        // Clearing the flag stops later room-list updates from triggering another join.
        isJoinGameRoom = false;
    }
    
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        base.OnJoinRoomFailed(returnCode, message);
        infoText.text += "\n<color=red>加入房间失败：</color>" + message;
    }

    public override void OnLeftRoom()
    {
        base.OnLeftRoom();
        infoText.text += "\n已经离开房间";
        // After leaving because of a JoinGame message, the join waits until the room shows up in
        // OnRoomListUpdate.
        if (isJoinGameRoom)
        {
            infoText.text += "\n正在等待游戏房间创建完成";
        }
    }

    public override void OnRoomListUpdate(List<RoomInfo> roomList)
    {
        base.OnRoomListUpdate(roomList);
        Debug.Log("roomList.count: " + roomList.Count);
        // Lists are ignored unless a game room is pending. The first room whose name matches
        // gameRoom is joined and the scan stops.
        if (!isJoinGameRoom) return;
        foreach (var room in roomList)
        {
            Debug.Log("room： " + room.Name);
            if (room.Name == gameRoom)
            {
                infoText.text += "\n准备进入游戏房间：" + gameRoom;
                // 学生通过房间名加入游戏房间
                PhotonEngine.Instance.StudentJoinGameRoom(gameRoom);
                return;
            }
        }
    }

    public override void MessageOfTeacher(string messageType, string message1, string message2)
    {
        base.MessageOfTeacher(messageType, message1, message2);
        infoText.text += "\n收到老师发来的消息：";
        // Only JoinGame is handled: message1 is the room name and message2 the team, both shown as
        // text. Any other type only prints the header line.
        MyMessageType type = Singleton<EnumManager>.Instance.GetMessageTypeByString(messageType);
        switch (type)
        {
            case MyMessageType.JoinGame:
                infoText.text += "\n    加入游戏房间：(" + message1 + ")"
                                                      + "\n    组队：" + message2;
                gameRoom = message1;
                isJoinGameRoom = true;
                // When not in a room, the set flag alone makes the next room-list update perform
                // the join.
                if (PhotonEngine.Instance.InRoom())
                {
                    infoText.text += "\n准备离开当前房间";
                    PhotonEngine.Instance.LeaveRoom();
                }
                break;
        }
    }

    private void OnDestroy()
    {
        // Disconnects when this screen is destroyed so the connection does not outlive it.
        if (PhotonEngine.Instance.IsConnected())
        {
            PhotonEngine.Instance.DisConnected();
        }
    }
}
