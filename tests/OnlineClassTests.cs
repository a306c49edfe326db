// 在线课堂：场景 OnLine_Android 经播放器的场景表载入；老师一端（RPCTool 的主机）由 Photon 替身里的另一个玩家扮演。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Photon.Pun;
using TalnoRex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The test plays the student while another Photon player in the same room acts as the teacher.
    /// The test sends the teacher's RPCs and records the student's replies in heard.
    /// </summary>
    public class OnlineClassTests : ServerHarness
    {
        private const string Bar = "Canvas/OLGameManager/";
        /// <summary>
        /// The dropdown shows a room as "三年一班-2021春季班", with the last two underscore parts swapped
        /// and joined by a dash. The assertions below rely on that label.
        /// </summary>
        private const string ClassRoom = "13900000000_2021春季班_三年一班", GameRoom = "g01_2021春季班_三年一班";
        /// <summary>
        /// Every RPC the student sends, written as "Method(arg,arg)", for example
        /// "RequestRoomData(2)".
        /// </summary>
        private readonly List<string> heard = new List<string>();
        private Photon.Realtime.Player teacher;

        public OnlineClassTests()
        {
            // The ol01 bundle holds apple.png and pear.png; the sprite names checked later are
            // "apple" and "pear".
            Zip("download/android/ol01.ab", ("apple.png", "a"), ("pear.png", "p"));
            Write("download/android/VersionData.json", "{\"versions\":[{\"name\":\"ol01\",\"version\":\"1\"}]}");
            foreach (var cache in new[] { "_sever", "_local" })   // 版本表是应用一次运行里的静态缓存
                typeof(AbVerData).GetField(cache, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Wav(Path.Combine(Root, "voice.wav")));
            PhotonServer.Reset();
            // The handler is removed in Dispose so that a later test's RPCs are not added to this
            // instance's list.
            PhotonServer.RpcSent += Heard;
            TkLoggedIn();
            Load("OnLine_Android");
        }

        public override void Dispose()
        {
            PhotonServer.RpcSent -= Heard;
            // This is cleared so that later tests do not record from this test's WAV file.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
            PhotonServer.Reset();
            base.Dispose();
        }

        /// <summary>
        /// Arguments are joined with commas, so a score RPC reads "SetRecordScore(2,87)".
        /// </summary>
        private void Heard(Photon.Realtime.Player to, PhotonView view, string method, object[] args) => heard.Add(method + "(" + string.Join(",", args) + ")");

        /// <summary>TK 版登录成功后留下的（LoginManager.LoginSuccess）：保留的 GlobalControl 对象（录音、提示框），TKData 与 Data.loginData。</summary>
        internal static void TkLoggedIn()
        {
            var global = new GameObject("GlobalControl");
            global.AddComponent<AudioSource>();
            global.AddComponent<GlobalRecordMark>();
            var control = global.AddComponent<GlobalControl>();
            var hint = new GameObject("ADHint").AddComponent<ADHint>();
            hint.transform.SetParent(global.transform);
            hint.downBar = new GameObject("downBar");
            hint.DownHint = new GameObject("DownHint").AddComponent<Text>();
            hint.Plan = new GameObject("Plan").AddComponent<Image>();
            control._Hint = hint;
            // DataInit runs before TKData.Instance is used.
            TKData.DataInit();
            control.GameStart();
            var login = "{\"errorinfo\":{\"errorid\":1},\"data\":{\"account\":\"stu01\",\"username\":\"Tom\",\"type\":\"student\",\"phone\":\"13800000001\",\"school\":\"Sunshine School\",\"card\":[]}}";
            // The card data comes from the "data" object of the login JSON. LitJson re-serializes
            // that object, and JsonUtility reads it into PhoneData.
            TKData.Instance.SetCardData(JsonUtility.FromJson<PhoneData>(LitJson.JsonMapper.ToObject(login)["data"].ToJson()));
            Data.LoadLoginData(login);
            TKData.Instance.SetUserData();
        }

        /// <summary>一段 220 Hz 的“说话声”（3 秒）；fade 时越说越轻（后面的音得分低）。</summary>
        internal static string Wav(string path, bool fade = false) => Wav(path, 3, amplitude: 8000, fade: fade ? 3000 : 0);

        private static Dropdown Rooms => Player.Host.FindPath(Bar + "MainBar/ClassList/RoomList").GetComponent<Dropdown>();

        private void TeacherRpc(string method, params object[] args)
        {
            // The RPC is sent as from the teacher to the view on OLGameManager/RPC, then two
            // frames run so the student has handled it before the next assertion.
            PhotonServer.Rpc(teacher, Player.Host.FindPath(Bar + "RPC").GetComponent<PhotonView>(), method, args);
            FrameLoop.Step(2);
        }

        /// <summary>
        /// StateCode values used below: 1 after joining the class, 2 while waiting, 3 when the game
        /// opens, 4 before OverGame. UserIds names stu01, the logged-in account; one test swaps it
        /// to stu02 to leave the student out.
        /// </summary>
        private static string RoomData(int state, int game) =>
            "{\"StateCode\":" + state + ",\"GameId\":" + game + ",\"GameName\":\"" + GameRoom + "\",\"Datas\":[{\"abName\":\"ol01\",\"word\":[\"apple\",\"pear\"]}],\"UserIds\":[\"stu01\"]}";

        /// <summary>进班级房间，老师开一轮游戏：换到游戏房间、下载课本、进入游戏。</summary>
        private void JoinClassAndStart(int game)
        {
            Assert.True(FrameLoop.StepUntil(() => PhotonNetwork.InLobby, 10));
            // Player 1 of the newly created room is taken as the teacher.
            teacher = PhotonServer.CreateRoom(ClassRoom, new Photon.Realtime.RoomOptions { CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "state", "0" } } }).GetPlayer(1);
            FrameLoop.Step(2);
            Assert.Equal(new[] { "请选择班级", "三年一班-2021春季班" }, Rooms.options.Select(o => o.text));

            Do("type " + Bar + "MainBar/ClassList/RoomList 三年一班-2021春季班");
            Assert.True(FrameLoop.StepUntil(() => heard.Contains("RequestRoomData(2)"), 10));
            Assert.Equal(ClassRoom, PhotonNetwork.CurrentRoom.Name);
            TeacherRpc("GetRoomData", RoomData(1, game));

            PhotonServer.RemovePlayer(teacher);
            teacher = PhotonServer.CreateRoom(GameRoom).GetPlayer(1);
            // The count of 2 means exactly one RPC besides RequestRoomData(2) was sent after the
            // switch to the game room.
            Assert.True(FrameLoop.StepUntil(() => PhotonNetwork.InRoom && PhotonNetwork.CurrentRoom.Name == GameRoom && heard.Count == 2, 20));
            TeacherRpc("GetRoomData", RoomData(2, game));
            Assert.Equal("三年一班-2021春季班 \n(正在等待开始)", Rooms.options[0].text);

            // The button index matches the game number. The click leads to ol01.ab being
            // downloaded to AndriodBookPath and to EnterRoom(2).
            Do("click " + Bar + "MainBar/GamesBtnList" + game);
            Assert.True(FrameLoop.StepUntil(() => heard.Contains("EnterRoom(2)"), 30));
            Assert.True(File.Exists(Path.Combine(Constants.AndriodBookPath, "ol01.ab")));
            TeacherRpc("GetRoomData", RoomData(3, game));
            Assert.True(Player.Host.FindPath(Bar + "GameBar/Games" + game).activeInHierarchy);
        }

        [Fact]
        public void StudentLeftOutOfTheRoundStaysInTheClassRoom()
        {
            Assert.True(FrameLoop.StepUntil(() => PhotonNetwork.InLobby, 10));
            teacher = PhotonServer.CreateRoom(ClassRoom, new Photon.Realtime.RoomOptions { CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "state", "0" } } }).GetPlayer(1);
            FrameLoop.Step(2);
            Do("type " + Bar + "MainBar/ClassList/RoomList 三年一班-2021春季班");
            Assert.True(FrameLoop.StepUntil(() => heard.Contains("RequestRoomData(2)"), 10));

            // With stu02 as the only UserId, the student is not in the round. The game room is
            // created, but the client must stay in the class room.
            TeacherRpc("GetRoomData", RoomData(1, 0).Replace("\"stu01\"", "\"stu02\""));
            PhotonServer.CreateRoom(GameRoom);
            FrameLoop.Step(5);

            Assert.Equal("三年一班-2021春季班 \n(不参与本轮游戏)", Rooms.options[0].text);
            Assert.Equal(ClassRoom, PhotonNetwork.CurrentRoom.Name);
        }

        [Fact]
        public void ClassRoomGameEndsWithTheScoreAndRank()
        {
            JoinClassAndStart(0);

            TeacherRpc("GetRoomData", RoomData(4, 0));
            // The score "95" and rank "1" arrive as strings and appear unchanged in the result
            // texts.
            TeacherRpc("OverGame", "95", "1");

            Assert.True(Player.Host.FindPath(Bar + "ResultBar").activeSelf);
            Assert.False(Player.Host.FindPath(Bar + "GameBar").activeSelf);
            Assert.Equal("95", TextAt(Bar + "ResultBar/Result_Score"));
            Assert.Equal("1", TextAt(Bar + "ResultBar/Result_Rank"));
            Assert.True(Player.Host.FindPath(Bar + "ResultBar/NoOne").activeSelf);
        }

        [Fact]
        public void PronunciationRoundScoresTheRecordingAndSendsItToTheTeacher()
        {
            JoinClassAndStart(0);
            const string Game = Bar + "GameBar/Games0/";

            TeacherRpc("GetRecordWord", "apple");
            Assert.Equal("apple", TextAt(Game + "Word"));
            Assert.Equal("apple", Player.Host.FindPath(Game + "Icon").GetComponent<Image>().sprite.name);

            Do("click " + Game + "RecordBtn");
            // The recording plays voice.wav. Once scored, the score shown on screen must equal the
            // one sent in SetRecordScore.
            Assert.True(FrameLoop.StepUntil(() => heard.Any(h => h.StartsWith("SetRecordScore")), 40));
            var score = int.Parse(TextAt(Game + "ScoreBar/Score"));
            Assert.InRange(score, 50, 100);
            Assert.Contains("SetRecordScore(2," + score + ")", heard);

            // Ending the bout sends OverReady(2) and shows the NoClick overlay.
            TeacherRpc("RecordBoutOver");
            Assert.Contains("OverReady(2)", heard);
            Assert.True(Player.Host.FindPath(Game + "NoClick").activeSelf);
        }

        [Fact]
        public void PictureChoiceRoundAfterThePronunciationRoundShowsOnlyItsPanelAndSendsTheChoice()
        {
            JoinClassAndStart(0);
            // The second round reuses the game room, with states 1 and 2 sent again for game 1.
            TeacherRpc("GetRoomData", RoomData(1, 1));   // 第二轮：图片选择
            TeacherRpc("GetRoomData", RoomData(2, 1));
            Do("click " + Bar + "MainBar/GamesBtnList1");
            // The first round already sent one EnterRoom(2), so this round's own request makes the
            // count 2.
            Assert.True(FrameLoop.StepUntil(() => heard.Count(h => h == "EnterRoom(2)") == 2, 30));
            TeacherRpc("GetRoomData", RoomData(3, 1));
            const string Game = Bar + "GameBar/Games1/";
            Assert.True(Player.Host.FindPath(Bar + "GameBar/Games1").activeInHierarchy);
            Assert.False(Player.Host.FindPath(Bar + "GameBar/Games0").activeSelf);   // 上一轮的发音面板已关上

            // Each entry's slot follows its id: CoverWord id 0 (pear) goes to Selects0, and
            // RightWord id 1 (apple) goes to Selects1.
            TeacherRpc("GetSelectData", "{\"RightWord\":{\"id\":1,\"word\":\"apple\",\"right\":true,\"iconId\":0},\"CoverWord\":{\"id\":0,\"word\":\"pear\",\"right\":false,\"iconId\":1}}");
            Assert.Equal("pear", Player.Host.FindPath(Game + "Selects0/Frame/Icon").GetComponent<Image>().sprite.name);
            Assert.Equal("apple", Player.Host.FindPath(Game + "Selects1/Frame/Icon").GetComponent<Image>().sprite.name);

            // Picking Selects0 chooses pear, the wrong word. The result RPC therefore ends in
            // ",0)" and only Selects0's Wrong mark shows.
            Do("click " + Game + "Selects0/Toggle");
            Do("click " + Game + "SubmitBtn");
            TeacherRpc("SelectBoutOver");

            Assert.Contains(heard, h => h.StartsWith("SetSelectResult(") && h.EndsWith(",0)"));
            Assert.True(Player.Host.FindPath(Game + "Selects0/Number/Wrong").activeSelf);
            Assert.False(Player.Host.FindPath(Game + "Selects0/Number/Right").activeSelf);
            Assert.False(Player.Host.FindPath(Game + "Selects1/Number/Right").activeSelf);
        }
    }
}
