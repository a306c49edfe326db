/*
 * Drives a student's side of an online class game over Photon. It connects with the logged-in
 * user's data, joins the lobby, mirrors the lobby's rooms into a class dropdown and joins the room
 * the student picks. Once in a room it gets the round record in one of two ways: it builds it from
 * the room's custom properties, or it asks for it through RPCTool, and SetGameData takes the JSON
 * record. ChangeGameState then routes the record's state code to one Show method per state. Those
 * methods share the IsReady, IsBegin, IsOver and IsRun flags: OpenGame sets IsReady, JoinGame sets
 * IsBegin, ShowFinish sets IsOver until Return, and IsRun makes the next room list update select
 * the round's room.
 */
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using new_Engine;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.UI.Dropdown;

namespace TalnoRex
{
    public class OLGameManager : BaseCallback
    {
        /// <summary>
        /// Assigned in Start, so it is null until this component has started.
        /// </summary>
        public static OLGameManager Get;

        public OLSelectGame game_select;
        public Text time_show;
        public List<Button> GamesBtnList;

        public GameObject MainBar;
        public GameObject OperationBar;
        public GameObject GameBar;
        public GameObject ResultBar;

        public Text Result_Score;
        public Text Result_Rank;
        public GameObject NoOne;

        /// <summary>
        /// Set when the client should get into the round's room: on a lobby rejoin while the record
        /// is in Set or Select, or when ShowSelect finds the student listed but in another room.
        /// OnRoomListUpdate then selects that room, and OnJoinedRoom or a failed join clears the
        /// flag.
        /// </summary>
        bool IsRun;
        /// <summary>
        /// The current round record; null until OnJoinedRoom or SetGameData fills it. OnJoinLobby
        /// uses it to tell a rejoin from a first visit.
        /// </summary>
        OLRoomData _roomData;
        /// <summary>
        /// True while the result panel is up; the Select, Ready, Run and Finish handlers ignore
        /// state changes until Return clears it.
        /// </summary>
        bool IsOver;
        /// <summary>
        /// Set by JoinGame after it asks to enter the game room; cleared by GameInit and
        /// ShowFinish.
        /// </summary>
        bool IsBegin;
        /// <summary>
        /// Set once OpenGame's material load completes while the state is not Set; cleared by
        /// GameInit.
        /// </summary>
        bool IsReady;
        /// <summary>
        /// Return quits the scene instead of redrawing when this is false.
        /// </summary>
        bool HasRoom = true;

        #region 游戏
        public List<GameObject> Games;
        #endregion

        #region 房间列表相关
        public Sprite icon1;
        public Sprite icon2;

        public OLRoomList _list;
        /// <summary>
        /// Inverse maps between lobby rooms and dropdown options, updated together: a removed
        /// RoomInfo finds its option, and a picked option finds its room.
        /// </summary>
        Dictionary<OptionData, RoomInfo> AllRoomDict = new Dictionary<OptionData, RoomInfo> ();
        Dictionary<RoomInfo, OptionData> AllNameDict = new Dictionary<RoomInfo, OptionData>();

        public void LoadConnect()
        {
            Debug.Log("发起连接");
            PhotonEngine.Instance.Connect(Data.loginData.data.school, Data.loginData.data.username, Data.loginData.data.account, Data.loginData.data.type);
        }

        protected override void Start()
        {
            base.Start();
            Get = this;
            LoadConnect();
            _list.ChangeClass = new System.Action<OptionData>(JoinClass);
        }

        public override void OnConnected()
        {
            base.OnConnected();
        }

        public override void OnConnectedToMaster()
        {
            base.OnConnectedToMaster();
            Debug.Log("链接至服务器");

            if (PhotonEngine.Instance.InLobby())
            {
                Debug.Log("当前在大厅");
            }

            // The lobby is joined on every master connection, including after a reconnect.
            PhotonEngine.Instance.JoinLobby();
        }

        public override void OnJoinLobby()
        {
            base.OnJoinLobby();
            Debug.Log(string.Format("加入大厅:{0}", PhotonEngine.Instance.GetCurrentLobby()));
            if (_roomData != null)
            {
                // Comparing with GetHashCode works because an enum's hash code is its underlying
                // integer. In Set or Select the round can still be entered, so IsRun waits for the
                // room list; otherwise index 0, the placeholder entry, is selected.
                if (_roomData.StateCode == OLRoomState.Set.GetHashCode()
                        || _roomData.StateCode == OLRoomState.Select.GetHashCode())
                {
                    //重连
                    IsRun = true;
                }
                else
                {
                    _list.SelectRoom(0);
                }
            }
            else
            {
                _list.SelectRoom(0);
            }
        }

        public override void OnRoomListUpdate(List<RoomInfo> roomList)
        {
            Debug.Log("房间列表已刷新");
            base.OnRoomListUpdate(roomList);
            bool Has = false;
            OptionData saveData = null;
            for (int i = 0; i < roomList.Count; i++)
            {
                RoomInfo info = roomList[i];

                // Removed rooms drop out of both maps; removals for rooms never seen are ignored.
                if (info.RemovedFromList)
                {
                    if (AllNameDict.ContainsKey(info))
                    {
                        AllRoomDict.Remove(AllNameDict[info]);
                        AllNameDict.Remove(info);
                    }
                }
                else
                {
                    // Only rooms not yet mapped get a new option, so the IsRun match below is
                    // tried only against newly listed rooms.
                    if (!AllNameDict.ContainsKey(info))
                    {
                        // Names need at least three '_'-separated parts, or index 2 throws. The
                        // label is the third part, a dash, then the second: "x_A_B" gives "B-A".
                        string[] roomInfo = info.Name.Split('_');
                        OptionData opdata = new OptionData()
                        {
                            text = roomInfo[2] + "-" + roomInfo[1]
                        };
                        AllNameDict.Add(info, opdata);

                        AllRoomDict.Add(opdata, info);
                        if (IsRun)
                        {
                            if (info.Name == _roomData.GameName)
                            {
                                Has = true;
                                saveData = opdata;
                            }
                        }
                    }
                }
            }

            // The list is rebuilt on every update with the placeholder at index 0, so each room's
            // dropdown index is its position among the keys plus one.
            List<OptionData> dataList = new List<OptionData>();
            dataList.Add(new OptionData()
            {
                text = "请选择班级"
            });
            dataList.AddRange(AllRoomDict.Keys);
            _list.SetData(dataList);

            if (Has)
            {
                _list.SelectRoom(dataList.IndexOf(saveData));
            }
        }

        public void JoinClass(OptionData classRoom)
        {
            if(classRoom == null)
            {
                return;
            }
            Debug.Log("-----选择班级-----");
            // This text matches the exit entry that OnJoinedRoom puts in the list.
            if (classRoom.text == "退出当前班级")
            {
                if (PhotonEngine.Instance.InRoom())
                {
                    PhotonEngine.Instance.LeaveRoom();
                }
            }
            else
            {
                if (PhotonEngine.Instance.InLobby())
                {
                    Debug.Log("在大厅");
                    if (AllRoomDict.ContainsKey(classRoom))
                    {
                        Debug.Log("请求加入班级：" + AllRoomDict[classRoom].Name);
                        PhotonEngine.Instance.StudentJoinGameRoom(AllRoomDict[classRoom].Name);
                    }
                    else
                    {
                        Debug.Log("不含有当前班级");
                    }
                }
                else
                {
                    // Outside the lobby the pick is dropped and the lobby is joined again.
                    Debug.Log("不在大厅");
                    PhotonEngine.Instance.JoinLobby();
                }
            }
        }


        public override void OnJoinedRoom()
        {
            base.OnJoinedRoom();
            Debug.Log("已加入房间！");

            if (IsRun)
            {
                IsRun = false;
            }


            // While in a room, the dropdown holds only the current room's label and the exit
            // entry.
            List<OptionData> op = new List<OptionData>();
            string[] roomInfo = PhotonNetwork.CurrentRoom.Name.Split('_');
            op.Add(new OptionData()
            {
                text = roomInfo[2] + "-" + roomInfo[1]
            });
            op.Add(new OptionData()
            {
                text = "退出当前班级"
            });
            _list.SetData(op);

            // With no record yet and a Room_State other than "0", the record is built here in
            // state Select from the room's game name and its '_'-separated student ids. A "0"
            // state, or an existing record, asks over RPC instead.
            if (_roomData == null)
            {
                if (((PhotonNetwork.CurrentRoom as RoomInfo).CustomProperties[Singleton<PropertyKey>.Instance.Room_State]).ToString() != "0")
                {
                    _roomData = new OLRoomData()
                    {
                        StateCode = OLRoomState.Select.GetHashCode(),
                        GameName = ((PhotonNetwork.CurrentRoom as RoomInfo).CustomProperties[Singleton<PropertyKey>.Instance.Room_GameName]).ToString(),
                        UserIds = new List<string>()
                    };
                    _roomData.UserIds.AddRange(((PhotonNetwork.CurrentRoom as RoomInfo).CustomProperties[Singleton<PropertyKey>.Instance.ROOM_Students]).ToString().Split('_'));
                    ChangeGameState();
                }
                else
                {
                    GetData();
                }
            }
            else
            {
                GetData();
            }
        }

        public override void OnJoinRoomFailed(short returnCode, string message)
        {
            base.OnJoinRoomFailed(returnCode, message);
            Debug.Log("加入失败");
            Debug.Log(returnCode + ":" + message);
            // For this return code the rejoin attempt ends and the label marks the student as
            // outside this round.
            if (returnCode == 32765)
            {
                IsRun = false;
                // The label is cut at its first space before a status is appended, which strips
                // any earlier status: "B-A \n(old)" becomes "B-A" plus the new suffix. Every Show
                // method labels the room this way.
                _list.SetShow(_list.GetNowRoom.text.Split(' ')[0] + " \n(不参与本轮游戏)");
            }
        }

        public override void OnPlayerLeftRoom(Player otherPlayer)
        {
            base.OnPlayerLeftRoom(otherPlayer);
            // When the player that RPCTool reports as master leaves, this client leaves the room
            // too.
            if(RPCTool.Get.IsMaster(otherPlayer))
            {
                PhotonEngine.Instance.LeaveRoom();
            }
        }

        public void OnQuit()
        {
            if (PhotonEngine.Instance.IsConnected())
            {
                PhotonEngine.Instance.DisConnected();
            }
            TKSceneManager.Get.LoadTalnoRexMain();
        }
        #endregion

        private void GetData()
        {
            RPCTool.Get.SetPlayer();
            RPCTool.Get.GetGameData();
            Debug.Log("请求获取信息");
        }

        public void SetGameData(string data)
        {
            // Replaces the whole record, so the view follows only the new StateCode.
            _roomData = JsonUtility.FromJson<OLRoomData>(data);
            ChangeGameState();
        }

        private void ChangeGameState()
        {
            // Codes with no matching case change nothing.
            switch ((OLRoomState)_roomData.StateCode)
            {
                case OLRoomState.Set:
                    ShowSet();
                    break;
                case OLRoomState.Select:
                    ShowSelect();
                    break;
                case OLRoomState.Ready:
                    ShowReady();
                    break;
                case OLRoomState.Run:
                    ShowRun();
                    break;
                case OLRoomState.Finish:
                    ShowFinish();
                    break;
            }
        }

        /// <summary>
        /// Resets to the class main view for a new round: both progress flags are cleared and every
        /// game button is disabled. ResultBar and IsOver are left unchanged.
        /// </summary>
        private void GameInit()
        {
            MainBar.SetActive(true);
            OperationBar.SetActive(false);
            GameBar.SetActive(false);
            foreach (Button btn in GamesBtnList)
            {
                btn.interactable = false;
            }
            IsReady = false;
            IsBegin = false;
            if (_roomData != null)
            {
                OutGame();
            }
        }

        private void JoinGame()
        {
            RPCTool.Get.EnterGameRoom();
            IsBegin = true;
        }

        private void ShowSet()
        {
            GameInit();
            _list.SetShow(_list.GetNowRoom.text.Split(' ')[0] + " \n(正在设置游戏)");
        }

        private void ShowSelect()
        {
            if (IsOver)
            {
                return;
            }
            // Ready or begun here means leftovers from a finished round, so the view is reset
            // first.
            if (IsReady || IsBegin)
            {
                GameInit();
                _list.SetShow(_list.GetNowRoom.text.Split(' ')[0] + " \n(正在选择游戏)");
                return;
            }
            if (_roomData.UserIds.Contains(TKData.Instance.account))
            {
                Debug.Log("当前游戏玩家列表含有我");
                // Listed in the round but in a room other than the record's GameName; IsRun makes
                // the next list update select the game room.
                if (PhotonNetwork.CurrentRoom.Name != _roomData.GameName)
                {
                    IsRun = true;
                }
                else
                {
                    Debug.Log("当前已在游戏房间");
                    _list.SetShow(_list.GetNowRoom.text.Split(' ')[0] + " \n(正在选择游戏)");
                }
            }
            else
            {
                Debug.Log("当前游戏玩家列表不含我");
                _list.SetShow(_list.GetNowRoom.text.Split(' ')[0] + " \n(不参与本轮游戏)");
            }
        }

        private void ShowReady()
        {
            if (IsOver)
            {
                return;
            }
            // Until OpenGame has loaded the material, only the game's button is enabled; after
            // that, this state enters the game room.
            if (IsReady)
            {
                JoinGame();
            }
            else
            {
                ShowGame(_roomData.GameId);
                _list.SetShow(_list.GetNowRoom.text.Split(' ')[0] + " \n(正在等待开始)");
            }
        }

        private void ShowRun()
        {
            if (IsOver)
            {
                return;
            }
            if (IsReady)
            {
                // Skipped if Ready already joined, so a round that passed through Ready does not
                // enter again here.
                if (!IsBegin)
                {
                    JoinGame();
                }
                InGame();
            }
            else
            {
                ShowGame(_roomData.GameId);
                _list.SetShow(_list.GetNowRoom.text.Split(' ')[0] + " \n(游戏进行中)");
            }
        }

        private void ShowFinish()
        {
            if (IsOver)
            {
                return;
            }
            // The result panel opens only for a student who loaded and entered the game; IsOver
            // then freezes the view until Return.
            if (IsReady)
            {
                if (IsBegin)
                {
                    GameBar.SetActive(false);
                    ResultBar.SetActive(true);
                    IsBegin = false;
                    IsOver = true;
                }
            }
            else
            {
                ShowGame(_roomData.GameId);
                _list.SetShow(_list.GetNowRoom.text.Split(' ')[0] + " \n(游戏正在结算)");
            }
        }

        private void ShowGame(int id)
        {
            // id indexes GamesBtnList directly, so a GameId outside the list throws.
            GamesBtnList[id].interactable = true;
            Debug.Log("展示游戏按钮");
        }

        public void OpenGame()
        {
            Debug.Log("打开游戏");
            // The first call loads material through TKData, and its callback sets IsReady and
            // calls OpenGame again. That second call shows the operation bar and reapplies the
            // state, so Ready joins the game room and Run also opens the game panel.
            if (IsReady)
            {
                OperationBar.SetActive(true);
                ChangeGameState();
                return;
            }
            TKData.Instance.LoadOLMatter(_roomData, () =>
            {
                // _roomData is read when the load finishes, so a record that moved back to Set in
                // the meantime stops here with IsReady still false.
                if (_roomData.StateCode != OLRoomState.Set.GetHashCode())
                {
                    IsReady = true;
                    OpenGame();
                }
            });
        }

        public void InGame()
        {
            Debug.Log("展示游戏");
            GameBar.SetActive(true);
            // Games is indexed by the same GameId as GamesBtnList.
            Games[_roomData.GameId].SetActive(true);
        }

        public void OutGame()
        {
            Debug.Log("关闭游戏");
            Games.ForEach(game => game.SetActive(false));   // _roomData 已是新一轮的数据：上一轮的游戏面板也关上
        }

        public void OverGame(string score, string rank)
        {
            Result_Score.text = score;
            Result_Rank.text = rank;
            // NoOne shows only for the exact rank string "1".
            NoOne.SetActive(rank == "1");
        }

        public void Return()
        {
            if (HasRoom)
            {
                // IsOver must be cleared first, since every handler except ShowSet returns early
                // while it is set.
                IsOver = false;
                ResultBar.SetActive(false);
                ChangeGameState();
            }
            else
            {
                OnQuit();
            }
        }
    }
}
