// Photon 课堂演示：登录、连接、进班级房间，老师发来“加入游戏房间”的消息后换到游戏房间。
using Photon.Pun;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every test starts from a freshly reset simulated Photon server and the PhotonDemo scene,
    /// with the login endpoint answered by a stored student record.
    /// </summary>
    public class PhotonDemoTests : ServerHarness
    {
        public PhotonDemoTests()
        {
            // The route sends the login request to the "login" folder, whose stu01.json below
            // gives the name shown after login and the school that later names the lobby.
            Write("routes.json", "{\"/aiapp_api_test.php\":\"login\"}");
            Write("login/stu01.json", "{\"account\":\"stu01\",\"username\":\"Tom\",\"type\":\"student\",\"school\":\"Sunshine School\"}");
            // Reset before the scene loads, so rooms and players left by an earlier test are not
            // seen by the demo's first connect.
            PhotonServer.Reset();
            Load("PhotonDemo");
        }

        public override void Dispose()
        {
            // Reset again, so the rooms created here don't leak into the next test.
            PhotonServer.Reset();
            base.Dispose();
        }

        [Fact]
        public void DemoReceivesItsCallbacksAndFollowsTheTeacherToTheGameRoom()
        {
            Do("type Canvas/PhotonDemo/_accountInput stu01");
            Do("type Canvas/PhotonDemo/_passwordInput 123456");
            Do("click Canvas/PhotonDemo/LoginBtn");
            Assert.True(FrameLoop.StepUntil(() => TextAt("Canvas/PhotonDemo/infoText").Contains("登录成功"), 20));
            Assert.Equal("登录成功  姓名：Tom  账号：stu01", TextAt("Canvas/PhotonDemo/infoText"));

            // The class room must exist, with a player who acts as the teacher, before the demo
            // joins it; that player is kept to send the message and leave later.
            var teacher = PhotonServer.CreateRoom("20300000000_2021春季班").GetPlayer(1);
            Do("click Canvas/PhotonDemo/ConnectBtn");
            FrameLoop.Step(3);
            Do("click Canvas/PhotonDemo/JoinRoomBtn");
            FrameLoop.Step(2);
            Assert.Equal("20300000000_2021春季班", PhotonNetwork.CurrentRoom.Name);

            // The payload is the command, the game room name and the team list; the log below
            // expects the last two as separate indented lines.
            PhotonServer.RaiseEvent(teacher, new_Engine.PhotonEngine.MessageEventCode, new object[] { "JoinGame", "g01_game", "1,2" });
            FrameLoop.Step(3);
            // The teacher leaves and only then is the game room created, so the demo first logs
            // that it is waiting and must join once the room appears, within 10 frames.
            PhotonServer.RemovePlayer(teacher);
            PhotonServer.CreateRoom("g01_game");
            Assert.True(FrameLoop.StepUntil(() => PhotonNetwork.InRoom, 10));

            Assert.Equal("g01_game", PhotonNetwork.CurrentRoom.Name);
            // Order matters: login, connect, lobby, class room, message, leave, back to the master
            // server and lobby, then the game room.
            Assert.Equal(string.Join("\n", "登录成功  姓名：Tom  账号：stu01", "Connected!!!", "连接到主服务器", "当前不在大厅，正在加入大厅",
                "已经加入大厅：lobby 'Sunshine School'[Default]", "已经加入房间：" + "Room: '20300000000_2021春季班' visible,open 2/0 players.",
                "收到老师发来的消息：", "    加入游戏房间：(g01_game)", "    组队：1,2", "准备离开当前房间", "已经离开房间", "正在等待游戏房间创建完成",
                "连接到主服务器", "当前不在大厅，正在加入大厅", "已经加入大厅：lobby 'Sunshine School'[Default]", "准备进入游戏房间：g01_game",
                "已经加入房间：Room: 'g01_game' visible,open 2/0 players."), TextAt("Canvas/PhotonDemo/infoText"));
        }
    }
}
