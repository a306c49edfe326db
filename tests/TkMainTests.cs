// TK 版的主界面：复习、今日任务、任务地图、自由学习、级别、设置、课程卡、退出与注销、历史、全局控制、结果上传。
using System.IO;
using System.Linq;
using TalnoRex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the TK main screen after a login: review, today's task, task map, free study, level,
    /// settings, course cards, logout, history, global focus and login checks, and result uploads.
    /// Most tests call LogInToMain, click through panels with Do, and check texts, scenes, TKData
    /// state and the bodies the server recorded. Study tests first write a setting that selects
    /// only the Turntable and Checterboard games. PlayToTheResult plays those games with a voice
    /// file until the GameResult scene. Its scores in TKData.RunData_Words and RunData_Sens are
    /// compared with the uploaded JSON.
    /// </summary>
    public class TkMainTests : TkHarness
    {
        private const string Hint = "GlobalControl/Hint/";
        private const string Toast = "GlobalControl/LowHint/Text";
        private const string Self = "Canvas/TkSettingManager/selfBar/";

        /// <summary>
        /// True while the active scene is any of the word or sentence game scenes.
        /// </summary>
        private static bool InAGame => Director.WordGames.Concat(Director.SentenceGames).Contains(Scene);

        /// <summary>服务器上的设置：游戏只选转盘（单词）和棋盘（句子）；studyPart 以 1 开头时学习先预习。</summary>
        private void SelectTurntableAndCheckerboard(string studyPart = "01") =>
            Write("tks/v1/setting/stu01.json", "{\"code\":200,\"data\":{\"level\":\"TK English_A1\",\"eye_tips\":20,\"study_part\":\"" + studyPart + "\",\"custom_task\":\"1_3\",\"first_study\":\"0\",\"game_select\":[" +
                string.Join(",", Director.WordGames.Concat(Director.SentenceGames).Select(g => "{\"game\":\"" + g + "\",\"select\":" + (g == "Turntable" || g == "Checterboard" ? "true" : "false") + "}")) + "]}}");

        /// <summary>学习开始后有声音地玩这两个游戏（转盘每个单词转一次），直到结果页（GameResult 场景，GameResultCtrl.Start 经 DisData 走到 AdInit）；一路没有异常。</summary>
        private GameResultCtrl PlayToTheResult(int words)
        {
            var thrown = new System.Collections.Generic.List<string>();
            // Records both real exceptions and logged messages containing "Exception:", so errors
            // the app only logs also fail the test.
            Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception || message.Contains("Exception:")) thrown.Add(message); };
            Application.logMessageReceived += log;
            // A generated voice file with amplitude 12000 gives the record buttons audible input,
            // which the score checks rely on.
            System.Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Wav(Path.Combine(Root, "voice.wav"), 3, amplitude: 12000));
            Assert.True(FrameLoop.StepUntil(() => InAGame, 50));
            // Each round plays one game scene: the turntable is spun and recorded once per word,
            // other games once. Then the next button moves on, until the GameResult scene.
            for (int round = 0; Scene != "GameResult"; round++)
            {
                Assert.True(round < 10, Scene + " does not end");   // 不前进的游戏让测试失败，而不是一直转下去
                var turntable = Scene == "Turntable";
                Do("frames 100");
                // words must match the number of words in the studied unit: 1 for review of apple,
                // 2 for unit 2 with cat and dog.
                for (int i = 0; i < (turntable ? words : 1); i++)
                {
                    Do("click CoreEngine/turntable");
                    Do("frames 300");
                    Do(turntable ? "click CoreEngine/voiceModule/recordButton" : "click Canvas/VoiceModule/recordButton");
                    Do("frames 100");
                }
                Do(turntable ? "click CoreEngine/NextPanel/nextButton" : "click CoreEngine/nextButton");
                Do("frames 30");
            }
            Application.logMessageReceived -= log;
            // Fails on any exception logged while the games ran.
            Assert.Empty(thrown);
            return GameResultCtrl.Instance;
        }

        /// <summary>今日任务的第一张卡：先下载这一级的课本，再开始学习（卡片检查在 StudyBegin 里）。</summary>
        private void StartTodaysTask()
        {
            Do("click Canvas/ReviewBar/CloseBtn");
            Do("click Canvas/TodayTaskBar/List/Card(Clone)");
            // Today's task in A1 first asks to download the A1 book; the card check only happens
            // after that, when study begins.
            Assert.Equal("A1 资源需要更新是否进行下载？", TextAt("Canvas/TKFreeBar/DownBar/DownHint"));
            Do("click Canvas/TKFreeBar/DownBar/YesBtn");
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/TKFreeBar/OverBar"), 20));
            Assert.Equal("下载完成！", TextAt("Canvas/TKFreeBar/OverBar/OverHint"));
            Do("click Canvas/TKFreeBar/OverBar/OkBtn");
        }

        [Fact]
        public void MainScreenShowsTheReviewAndTheReviewPlaysItsGamesToTheResultAndUploadsItsScores()
        {
            SelectTurntableAndCheckerboard();
            LogInToMain();
            Assert.Equal("Tom", TextAt("Canvas/MainManager/UserName"));
            Assert.True(Player.Host.FindPath("Canvas/TaskBtnBar/ReviewBtn").GetComponent<Button>().interactable);

            Do("click Canvas/ReviewBar/StartBtn");
            var page = PlayToTheResult(1);
            Assert.True(File.Exists(Path.Combine(Constants.AndriodBookPath, "tk_a1.ab")));
            // The review title starts with the daily-review text. Each result row shows the
            // content and its score truncated to int, in word-then-sentence order.
            Assert.StartsWith("每日复习", page.titleText.text);
            var items = page.GetComponentsInChildren<GameResult_ItemCtrl>().Select(i => i.GetContent() + " " + (int)i.GetScore()).ToList();
            var apple = (int)TKData.Instance.RunData_Words["apple"];
            var s1 = (int)TKData.Instance.RunData_Sens["s1"];
            Assert.Equal(new[] { "apple " + apple, "I like apples. " + s1 }, items);
            var posted = Posted("/tks/v1/review");
            // The review scores travel as a JSON string inside the request, so their quotes arrive
            // escaped as backslash-quote.
            Assert.Contains("\\\"word\\\":\\\"apple\\\",\\\"textbook\\\":\\\"TK English\\\",\\\"level\\\":\\\"A1\\\",\\\"unit\\\":\\\"1\\\",\\\"score\\\":" + apple + "}", posted);
            Assert.Contains("\\\"word\\\":\\\"s1\\\",\\\"textbook\\\":\\\"TK English\\\",\\\"level\\\":\\\"A1\\\",\\\"unit\\\":\\\"1\\\",\\\"score\\\":" + s1 + "}", posted);
            // Both new scores must beat the old ones (40 and 50), which shows they came from the
            // voice input.
            Assert.True(apple > 40 && s1 > 50);
            // After the review upload, HasReview is false.
            Assert.False(TKData.Instance.HasReview);
            Do("click CoreEngine/FinishButton");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Main_Android", 20));
        }

        [Fact]
        public void AFailedSettingsReadOffersARetryThatFinishesLoadingTheMainScreen()
        {
            var setting = Path.Combine(DataDir, "tks/v1/setting/stu01.json");
            // Moving the setting file away makes its read fail; the main screen then shows a retry
            // hint instead of the review bar.
            File.Move(setting, setting + ".off");   // 服务器读设置出错（404）
            Load("Login_Android");
            Do("frames 15");
            Do("type Canvas/LoginManager/LoginBar/Account stu01");
            Do("type Canvas/LoginManager/LoginBar/PassWordObj/PassWord 123456");
            Do("click Canvas/LoginManager/LoginBar/LoginBtn");
            Assert.True(FrameLoop.StepUntil(() => Shown(Hint + "_Hint"), 100));
            Assert.Equal("网络错误或信息错误,请重试", TextAt(Hint + "_Hint"));
            Assert.False(Shown("Canvas/ReviewBar"));

            File.Move(setting + ".off", setting);
            Assert.Equal("重试", TextAt(Hint + "_YesBtn/Text"));
            // The file is back before the retry, so retrying completes the loading.
            Do("click " + Hint + "_YesBtn");
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/ReviewBar"), 20));
        }

        [Fact]
        public void AReviewBookThatCannotBeDownloadedIsGivenUpAfterTenTries()
        {
            // Without tk_a1.ab on the server the review cannot start. After 20 frames no download
            // bar is shown and the scene is still the main screen.
            File.Delete(Path.Combine(DataDir, "download/android/tk_a1.ab"));
            LogInToMain();
            Do("click Canvas/ReviewBar/StartBtn");
            Do("frames 20");
            Assert.False(Shown(Hint + "downBar"));
            Assert.Equal("Main_Android", Scene);
        }

        [Fact]
        public void TodaysTaskStopsAtTheAppsCardMessageWithoutACard()
        {
            LogInToMain();
            StartTodaysTask();
            Assert.Equal("当前级别未激活,请激活后使用", TextAt(Hint + "_Hint"));
            // The No button of the card hint opens the activation panel (TkSettingManager/Bar,
            // where a code is entered).
            Do("click " + Hint + "_NoBtn");
            Assert.True(Shown("Canvas/TkSettingManager/Bar"));
            Assert.Equal("Main_Android", Scene);
        }

        [Fact]
        public void ATodaysTaskWithACardPlaysItsGamesToTheResultUploadsTheScoresAndFinishesOnTheMainScreen()
        {
            SelectTurntableAndCheckerboard();
            LogInToMain();
            GiveCard("TKAI-A1");
            StartTodaysTask();
            var page = PlayToTheResult(2);
            var asked = Posted("/tks/v1/words_data");
            // Unit 2's words and sentence are joined with underscores into word_list. The dialogue
            // line "Hello." from d1 is sent too.
            Assert.Contains("\"word_list\":\"cat_dog_s2\"", asked);
            Assert.Contains("Hello.", asked);

            Assert.StartsWith("TK English A1 2 ", page.titleText.text);
            // Three rows, one for each of cat, dog and s2.
            Assert.Equal(3, page.GetComponentsInChildren<GameResult_ItemCtrl>().Length);
            var scores = TKData.Instance.RunData_Words.Concat(TKData.Instance.RunData_Sens).ToDictionary(kv => kv.Key, kv => (int)kv.Value);
            Assert.Equal(new[] { "cat", "dog", "s2" }, scores.Keys.OrderBy(k => k));
            Assert.All(scores.Values, v => Assert.True(v > 20));
            var task = Posted("/tks/v1/task_data");
            Assert.Contains("\\\"word\\\":\\\"cat\\\",\\\"score\\\":" + scores["cat"] + "}", task);
            Assert.Contains("\\\"word\\\":\\\"dog\\\",\\\"score\\\":" + scores["dog"] + "}", task);
            // The sentence score is sent under the key "sentcence".
            Assert.Contains("\\\"sentcence\\\":\\\"s2\\\",\\\"score\\\":" + scores["s2"] + "}", task);
            // Integer average of all three scores. For example, cat 60, dog 70 and s2 80 give 210
            // / 3 = 70, which must appear in the today-task upload and in unit 2 of the study
            // plan.
            var average = (int)((TKData.Instance.RunData_Words.Values.Sum() + TKData.Instance.RunData_Sens.Values.Sum()) / 3);
            Assert.Contains("\\\"is_study\\\":1,\\\"score\\\":" + average, Posted("/tks/v1/set_today_task"));
            Assert.Contains(TKData.Instance.GetPlan("TK English_A1").had_learn, p => p.unit == "2" && p.score == average);

            Do("click CoreEngine/FinishButton");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Main_Android", 20));
            // Finishing the study reports the used time against card TKAI-A1.
            Assert.Contains("TKAI-A1", Posted("/tks/v1/use_time"));
        }

        [Fact]
        public void PreparesBackButtonInATkStudyReturnsToTheMainScreen()
        {
            // A study_part of "11" starts with the Prepare scene, which is what makes the back
            // button reachable.
            SelectTurntableAndCheckerboard("11");
            LogInToMain();
            GiveCard("TKAI-A1");
            Do("click Canvas/ReviewBar/CloseBtn");
            Do("click Canvas/TodayTaskBar/CloseBtn");
            StudyFreeUnit("TK English", "Canvas/TKFreeBar/Bars0/TK English/A/1", "TK English_A1_3");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Prepare", 50));
            Do("click CoreEngine/backButton");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Main_Android", 50));
        }

        [Fact]
        public void TaskMapShowsLearnedUnlockedAndLockedUnits()
        {
            LogInToMain();
            const string Items = "Canvas/TaskList/TaskCard/Items/";
            // Item0 is the level header; Item1 to Item3 are units 1 to 3.
            Assert.Equal("A1", TextAt(Items + "Item0/Btn/Head/Text"));
            // Unit 1 learned with 85 lights star S3 but not S4.
            Assert.True(Shown(Items + "Item1/Btn/Stars/S3/On"));
            Assert.False(Shown(Items + "Item1/Btn/Stars/S4/On"));
            Assert.False(Shown(Items + "Item2/Btn/Lock"));
            Assert.True(Shown(Items + "Item3/Btn/Lock"));

            // Clicking the locked unit 3 opens nothing.
            Do("click " + Items + "Item3/Btn");
            Assert.False(Shown("Canvas/WorkBar"));
            Do("click " + Items + "Item1/Btn");
            Assert.Equal("A1-1", TextAt("Canvas/WorkBar/LevelName"));
            Assert.Equal("单词：1", TextAt("Canvas/WorkBar/WordNum"));
            // A learned unit shows a restudy button and its word count (1 for unit 1). The current
            // unit 2 shows a begin button, which leads to the download bar.
            Assert.True(Shown("Canvas/WorkBar/RestBtn"));
            Do("click " + Items + "Item2/Btn");
            Assert.True(Shown("Canvas/WorkBar/BeginBtn"));
            Do("click Canvas/WorkBar/BeginBtn");
            Assert.True(Shown("Canvas/TKFreeBar/DownBar"));
        }

        [Fact]
        public void FreeStudyLocksALevelWithoutACardAndWithOneDownloadsItsBookAndStudiesAUnitFromItsPrepare()
        {
            const string Unit1 = "Canvas/TKFreeBar/Bars0/TK English/A/1";
            SelectTurntableAndCheckerboard("11");
            LogInToMain();
            Do("click Canvas/ReviewBar/CloseBtn");
            Do("click Canvas/TodayTaskBar/CloseBtn");
            Do("click Canvas/MainManager/FreeBtn");
            Do("frames 12");
            // Without a card the level icon is the "Lock" sprite and clicking the level shows the
            // not-activated hint. With a card the icon becomes "Down" until the book is
            // downloaded, after which the lock is hidden.
            Assert.Equal("Lock", Player.Host.FindPath(Unit1 + "/Lock/Icon").GetComponent<Image>().sprite.name);
            Do("click " + Unit1);
            Assert.Equal("当前级别未激活,请激活后使用", TextAt(Hint + "_Hint"));
            Do("click " + Hint + "_YesBtn");

            GiveCard("TKAI-A1");
            Do("click Canvas/TKFreeBar/BtnBar/QuitBtn");
            Do("click Canvas/MainManager/FreeBtn");
            Do("frames 12");
            Assert.Equal("Down", Player.Host.FindPath(Unit1 + "/Lock/Icon").GetComponent<Image>().sprite.name);
            Do("click " + Unit1);
            Assert.Equal("A1 资源需要更新是否进行下载？", TextAt("Canvas/TKFreeBar/DownBar/DownHint"));
            Do("click Canvas/TKFreeBar/DownBar/YesBtn");
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/TKFreeBar/OverBar"), 20));
            Do("click Canvas/TKFreeBar/OverBar/OkBtn");
            Do("frames 12");
            Assert.False(Shown(Unit1 + "/Lock"));

            Do("click " + Unit1);
            Assert.Equal("TK English", TextAt("Canvas/TKFreeBar/Unit/Name"));
            // Unit 2 has two words, cat and dog.
            Assert.Equal("2", TextAt("Canvas/TKFreeBar/Unit/List/TK English_A1_2/Words/Num"));
            Do("click Canvas/TKFreeBar/Unit/List/TK English_A1_3/Btn");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Prepare", 50));
            // Unit 3's only word, egg, is shown on the Prepare page.
            Assert.Equal("egg", TextAt("CoreEngine/bookPrepare/TKWords/TkWordImagePrefab(Clone)/contentText"));
            Do("click CoreEngine/BeginGameBtn");
            Assert.Equal("Turntable", Scene);   // 这个单元的游戏（设置里选的），不是学校课本的
            // Free study sets TKState.Free, and the result title names book, level and unit 3.
            Assert.Equal(TKState.Free, TKData.State);
            Assert.StartsWith("TK English A1 3 ", PlayToTheResult(1).titleText.text);
        }

        [Fact]
        public void ChangedLevelIsSavedToTheServer()
        {
            LogInToMain();
            Do("click Canvas/MainManager/LevelBtn");
            Assert.True(Player.Host.FindPath("Canvas/LevelBarManager/_Group/TK English_A1/Toggle").GetComponent<Toggle>().isOn);
            // Sets the chosen level directly instead of clicking its toggle.
            LevelBarManager.SetLevelName("TK English_A2");
            Do("click Canvas/LevelBarManager/QuitBtn");
            Assert.Equal("是否保存修改？", TextAt(Hint + "_Hint"));
            // The change is posted to the setting endpoint after the hint's _NoBtn click.
            Do("click " + Hint + "_NoBtn");
            Assert.Contains("TK English_A2", Posted("/tks/v1/setting"));
            Assert.False(Shown("Canvas/LevelBarManager"));
        }

        [Fact]
        public void PersonalSettingsAndGameChoiceAreSavedToTheServer()
        {
            Write("tks/v1/setting/stu01.json", "{\"code\":200,\"data\":{\"level\":\"TK English_A1\",\"eye_tips\":20,\"study_part\":\"01\",\"custom_task\":\"1_10\"}}");
            LogInToMain();
            Do("click Canvas/MainManager/SetBtn");
            Assert.Equal("账户：stu01", TextAt(Self + "Account"));
            // The eye toggles are named in seconds: eye_tips 20 minutes selects 1200. Clicking 600
            // is saved as eye_tips 10.
            Assert.True(Player.Host.FindPath(Self + "EyeData/1200").GetComponent<Toggle>().isOn);
            Do("click " + Self + "EyeData/600");
            TkSettingManager.Get.OpenSelfTask(false);   // 个人任务的“关”按钮
            Do("click " + Self + "QuitBtn");
            Assert.Equal("是否保存修改？", TextAt(Hint + "_Hint"));
            Do("click " + Hint + "_NoBtn");
            Do("frames 2");
            Assert.Contains("\\\"eye_tips\\\":10", Posted("/tks/v1/setting"));
            Assert.Contains("\\\"custom_task\\\":\\\"0_10\\\"", Posted("/tks/v1/setting"));

            Do("click Canvas/MainManager/GameBtn");
            var games = Director.WordGames.ToList();
            // Each click turns off one of the first ten word games. The tenth is refused with the
            // at-least-three hint and stays on. The saved list is therefore the games from index 9
            // on, and games[0] is posted with select false.
            foreach (var g in games.Take(10)) Do("click Canvas/TKGameData/Bar/WordsList0/" + g);
            Assert.Equal("至少选择三个游戏", TextAt(Hint + "_Hint"));
            Assert.True(Player.Host.FindPath("Canvas/TKGameData/Bar/WordsList0/" + games[9]).GetComponent<Toggle>().isOn);
            Do("click Canvas/TKGameData/Bar/QuitBtn");
            Do("click " + Hint + "_NoBtn");
            Do("frames 2");
            Assert.Equal(games.Skip(9).ToList(), Director.WordGames);
            Assert.Contains("{\\\"game\\\":\\\"" + games[0] + "\\\",\\\"select\\\":false}", Posted("/tks/v1/setting"));
        }

        [Fact]
        public void ActivationIsRefusedAndMyCardsShowTheRefusedCard()
        {
            LogInToMain();
            Do("click Canvas/MainManager/SetBtn");
            Do("click " + Self + "CdkBtn");
            Do("type Canvas/TkSettingManager/Bar/Input/code ABCD-1234");
            Do("click Canvas/TkSettingManager/Bar/Input/ActivateBtn");
            Do("frames 2");
            // The server refuses the code; the request still carries it.
            Assert.Equal("网络错误或序列号错误,请重试", TextAt(Toast));
            Assert.Contains("ABCD-1234", Posted("/tks/v1/activate"));

            Do("click " + Self + "CardsBtn");
            Do("frames 2");
            Assert.Contains("stu01", Posted("/tks/v1/speedy_login"));
            // Opening My Cards logs in again through speedy_login and shows the card with zero
            // time left as 0.00 hours.
            Assert.Equal("剩余时间：0.00小时", TextAt("Canvas/TKCardShow/Box/card(Clone)/Left"));
        }

        [Fact]
        public void SchoolCardPanelListsTheLoginCardsAndRefusesActivation()
        {
            // Builds a scene for this test alone from a table: the page on the canvas, its
            // children with their component types, and the click bindings to SetPaneCardShow
            // methods.
            Player.Scenes.Table["TK card panel"] = new Player.SceneDef
            {
                Canvas = new[] { "SetPaneCardShow:page" },
                Roots = new[] { "GlobalDetection" },
                Children = new[] { "SetPaneCardShow/time_hint=TextMeshProUGUI", "SetPaneCardShow/Bar2/Phone_text=Text", "SetPaneCardShow/Bar3/Box=RectTransform", "SetPaneCardShow/Bar3/Box/Head",
                    "SetPaneCardShow/Card!", "SetPaneCardShow/Card/Name=TextMeshProUGUI", "SetPaneCardShow/Card/End=TextMeshProUGUI", "SetPaneCardShow/Card/Due!",
                    "SetPaneCardShow/Card/Left=TextMeshProUGUI", "SetPaneCardShow/Bar3/cdk_input=Image,InputField", "SetPaneCardShow/Bar3/CdkBtn=Image,Button",
                    "SetPaneCardShow/Cdk_Hint!", "SetPaneCardShow/Cdk_Hint/YesBtn=Image,Button", "SetPaneCardShow/HintShow!", "SetPaneCardShow/HintShow/Hint_Tex=Text" },
                Clicks = new[] { "SetPaneCardShow/Bar3/CdkBtn=SetPaneCardShow.OpenCdk", "SetPaneCardShow/Cdk_Hint/YesBtn=SetPaneCardShow.Activate" },
            };
            Load("TK card panel");
            // One card with timeleft 7200 seconds shows 2.00 hours (7200 / 3600).
            Data.LoadLoginData("{\"errorinfo\":{\"errorid\":1},\"data\":{\"account\":\"stu01\",\"card\":[{\"id\":\"TKAI-A1\",\"endtime\":\"4102444800\",\"timeleft\":\"7200\"}]}}");
            Player.Host.FindPath("Canvas/SetPaneCardShow").SetActive(true);
            Assert.Equal("拥有课程卡共1张", TextAt("Canvas/SetPaneCardShow/time_hint"));
            Assert.Equal("剩余时间：2.00小时", TextAt("Canvas/SetPaneCardShow/Bar3/Box/Card(Clone)/Left"));

            Do("click Canvas/SetPaneCardShow/Bar3/CdkBtn");
            // Clicking with an empty code field shows the fill-in hint instead of the confirm box.
            Assert.Equal("请正确填写序列号", TextAt("Canvas/SetPaneCardShow/HintShow/Hint_Tex"));
            Do("type Canvas/SetPaneCardShow/Bar3/cdk_input ABCD-1234");
            Do("click Canvas/SetPaneCardShow/Bar3/CdkBtn");
            // With a code typed, the click opens the confirm box, whose Yes button sends the
            // activation; the server refuses it.
            Do("click Canvas/SetPaneCardShow/Cdk_Hint/YesBtn");
            Do("frames 2");
            Assert.Equal("网络错误或序列号错误,请重试", TextAt("Canvas/SetPaneCardShow/HintShow/Hint_Tex"));
        }

        [Fact]
        public void LogoutAndAccountDeletionGoBackToTheLoginPage()
        {
            LogInToMain();
            Do("click Canvas/MainManager/SetBtn");
            Do("click " + Self + "LogoutBtn");
            Do("frames 2");
            Assert.Equal("Login_Android", Scene);
            // Logout reports student state "13", posts to logout and clears IsLogin.
            Assert.Contains("\"code\":\"13\"", Posted("/tks/v1/student_state"));
            Assert.Contains("stu01", Posted("/tks/v1/logout"));
            Assert.False(LoginManager.IsLogin);

            LogInToMain();
            Do("click Canvas/MainManager/SetBtn");
            Do("click " + Self + "CloseAccountBtn");
            Do("frames 2");
            Assert.Contains("stu01", Posted("/tks/v1/revoke_user"));
            Assert.Equal("Login_Android", Scene);
            // Account deletion posts to revoke_user and clears the stored account.
            Assert.Null(GlobalControl._account);
        }

        [Fact]
        public void HistoryListsPastStudyAndOpensItsReport()
        {
            LogInToMain();
            Do("click Canvas/MainManager/HisBtn");
            Do("frames 2");
            var card = Player.Host.FindPath("Canvas/TKHistoryData/List/card(Clone)");
            Assert.StartsWith("TK English ", card.GetComponentInChildren<Text>().text);
            // Opening a history card shows the GameResult scene in history mode, with the past
            // word score of 90.
            Do("click Canvas/TKHistoryData/List/card(Clone)");
            Assert.Equal("GameResult", Scene);
            Assert.True(GameResultCtrl.IsHistory);
            Assert.Equal(90, TKData.Instance.NowHisData.word_score[0].score);
        }

        [Fact]
        public void LoginStateFocusAndEyeCareReachTheServerAndQuit()
        {
            // eye_tips of 1 makes the eye-care hint come after one minute of study.
            Write("tks/v1/setting/stu01.json", "{\"code\":200,\"data\":{\"level\":\"TK English_A1\",\"eye_tips\":1,\"study_part\":\"01\",\"custom_task\":\"1_3\"}}");
            LogInToMain();
            // 切到后台：记时、下线、登出；回到前台：重新登录、上线
            GlobalControl.Get.SendMessage("OnApplicationFocus", false);
            Assert.Contains("\"code\":\"13\"", Posted("/tks/v1/student_state"));
            Assert.Contains("stu01", Posted("/tks/v1/logout"));
            GlobalControl.Get.SendMessage("OnApplicationFocus", true);
            Assert.Contains("stu01", Posted("/tks/v1/speedy_login"));

            // 设定的 1 分钟后护眼提示，可推迟 5 分钟；另一台设备登录后强制退出
            Assert.True(FrameLoop.StepUntil(() => Shown(Hint + "_Hint"), 800));
            Assert.Equal("护眼提示：您已学习1分钟是否休息一会儿？", TextAt(Hint + "_Hint"));
            Do("click " + Hint + "_NoBtn");
            // 退出按钮的确认框：按钮上写的是“确定”“取消”
            ADHint.Get.QuitGame();
            Assert.Equal("确定", TextAt(Hint + "_YesBtn/Text"));
            Assert.Equal("取消", TextAt(Hint + "_NoBtn/Text"));
            Do("click " + Hint + "_NoBtn");
            Assert.False(Application.HasQuit);
            // An is_login reply with login false makes the login check show the other-device
            // message; its Yes button quits.
            Write("tks/v1/is_login.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"login\":false}}");
            GlobalControl.Get.GetLoginState();
            Do("frames 2");
            Assert.StartsWith("Your account has been logged in on another device", TextAt(Hint + "_Hint"));
            Do("click " + Hint + "_YesBtn");
            Assert.True(Application.HasQuit);
        }

        [Fact]
        public void AForcedLogoutQuitsEvenWhenTheLogoutRequestFails()
        {
            LogInToMain();
            // With the logout file gone the logout request fails. The post is still recorded and
            // the forced-logout Yes still quits.
            File.Delete(Path.Combine(DataDir, "tks/v1/logout.json"));
            Write("tks/v1/is_login.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"login\":false}}");
            GlobalControl.Get.GetLoginState();
            Do("frames 2");
            Do("click " + Hint + "_YesBtn");
            Assert.Contains("stu01", Posted("/tks/v1/logout"));
            Assert.True(Application.HasQuit);
        }
    }
}
