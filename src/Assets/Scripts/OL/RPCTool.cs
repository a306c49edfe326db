/*
 * Singleton component that sends Photon RPCs through the PhotonView on its own GameObject and
 * receives them. Clients call the public send methods, which target the master client cached by
 * SetPlayer. The client-side [PunRPC] handlers forward incoming payloads to OLGameManager,
 * OLRecordGame or OLSelectGame. The host-side handlers here have empty bodies. SetPlayer must run
 * before any master-targeted send, because _local and _master start unset.
 */
using Photon.Pun;
using Photon.Realtime;
using TalnoRex;
using UnityEngine;

public class RPCTool : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one every caller reaches.
    /// </summary>
    public static RPCTool Get;

    PhotonView _Pv;
    private Player _local, _master;

    void Awake()
    {
        Get = this;
        _Pv = GetComponent<PhotonView>();
    }
    public void SetPlayer()
    {
        _local = PhotonNetwork.LocalPlayer;
        _master = PhotonNetwork.MasterClient;
    }
    /// <summary>
    /// Compares against the master cached by SetPlayer, so the result reflects the master at that
    /// call rather than any later change.
    /// </summary>
    public bool IsMaster(Player player)
    {
        return player == _master;
    }
    //向全员发信息
    public void SendToAll(string action, params object[] par)
    {
        _Pv.RPC(action, RpcTarget.All, par);
    }
    /// <summary>
    /// The delegate's method name becomes the RPC name, so the passed method must share its name
    /// with a [PunRPC] handler.
    /// </summary>
    public void SendToAll(System.Action action, params object[] par)
    {
        SendToAll(action.Method.Name, par);
    }
    //向某个人发信息
    public void SendToOne(string action, Player player, params object[] par)
    {
        _Pv.RPC(action, player, par);
    }
    //向主机端发信息
    public void SendToMaster(string action, params object[] par)
    {
        SendToOne(action, _master, par);
    }
    public void SendToMaster(System.Action action, params object[] par)
    {
        SendToMaster(action.Method.Name, par);
    }


    //主机函数
    [PunRPC]
    void RequestRoomData(string id) { }
    //客户端发送获取房间数据
    public void GetGameData()
    {
        // The local actor number goes out as a string id.
        SendToMaster("RequestRoomData", _local.ActorNumber.ToString());
    }
    //客户端函数
    [PunRPC]
    void GetRoomData(string data)
    {
        // Null or empty payloads are ignored, so the game manager keeps its current data.
        if (!string.IsNullOrEmpty(data))
        {
            Debug.Log("获取服务器发送的房间数据：" + data);
            OLGameManager.Get.SetGameData(data);
        }
    }
    //主机函数
    [PunRPC]
    void EnterRoom(string id) { }
    //客户端发送进入房间
    public void EnterGameRoom()
    {
        SendToMaster("EnterRoom", _local.ActorNumber.ToString());
    }
    [PunRPC]
    void GetRecordWord(string word)
    {
        OLRecordGame.Get.SetData(word);
    }
    //主机函数
    [PunRPC]
    void SetRecordScore(string id, string score) { }
    //客户端发送成绩
    public void SendRecordScore(int score)
    {
        SendToMaster("SetRecordScore", _local.ActorNumber.ToString(), score.ToString());
    }
    //客户端函数
    [PunRPC]
    void RecordBoutOver()
    {
        Debug.Log("回合结束");
        OLRecordGame.Get.BoutOver();
    }
    //主机函数
    [PunRPC]
    void OverReady(string id) { }
    //客户端发送发送结束准备
    public void SendRecordOverReady()
    {
        SendToMaster("OverReady", _local.ActorNumber.ToString());
    }
    //客户端函数
    [PunRPC]
    void GetSelectData(string data)
    {
        Debug.Log("接收到服务器的信息：" + data);
        // The JSON payload is parsed into OLSelectGameData with JsonUtility before it reaches the
        // select game.
        OLSelectGame.Get.SetData(JsonUtility.FromJson<OLSelectGameData>(data));
    }
    //主机函数
    [PunRPC]
    void RequestSelectData(string id) { }
    //主机函数
    [PunRPC]
    void SetSelectResult(string id, int num) { }
    //选择游戏上传成绩
    public void SendSelectResult(int num)
    {
        // Sends the local UserId and the count as an int, matching the SetSelectResult(string,
        // int) signature.
        SendToMaster("SetSelectResult", _local.UserId, num);
    }
    //客户端函数
    [PunRPC]
    void SelectBoutOver()
    {
        OLSelectGame.Get.BoutOver();
    }
    //客户端函数
    [PunRPC]
    void OverGame(string score, string rank)
    {
        OLGameManager.Get.OverGame(score, rank);
    }
}
