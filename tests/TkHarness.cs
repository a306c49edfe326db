// TK 版测试的公共部分：服务器替身上 TK 版的数据（设置、复习、今日任务、学习进度、历史、版本、课本包），
// 每个测试像新装的应用一样从头开始（TK 版的静态状态清空），以及从登录页登录进主界面。
using System;
using System.Collections.Generic;
using System.Reflection;
using TalnoRex;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Prepares each TK test as a freshly installed app. The constructor swaps in a new TKData
    /// instance through reflection and clears the AbVerData fields and the login, account and
    /// history flags. It then writes the JSON replies and zipped bundles the app fetches under the
    /// server's data directory. Dispose undoes what tests change globally, then runs the base
    /// teardown. The helpers drive the UI through Do commands and wait with FrameLoop.StepUntil, so
    /// a wait that runs out fails the test. A test that needs other server data must Write it
    /// before LogInToMain, because login and the main screen read these files.
    /// </summary>
    public abstract class TkHarness : ServerHarness
    {
        /// <summary>
        /// Copies taken at construction, because tests such as the game-choice test change
        /// Director.WordGames; Dispose puts these contents back.
        /// </summary>
        private readonly List<string> wordGames = new List<string>(Director.WordGames), sentenceGames = new List<string>(Director.SentenceGames);
        /// <summary>
        /// Saved because the old-version test sets Application.version to "1.2.10", and later tests
        /// must see the original value.
        /// </summary>
        private readonly string version = Application.version;

        protected TkHarness()
        {
            // 应用新启动：这些单例和缓存只在进程里活一次
            typeof(TKData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Activator.CreateInstance(typeof(TKData), true));
            // Both static fields are set to null so the version data is read again in this test
            // rather than reused from an earlier one.
            foreach (var f in new[] { "_sever", "_local" }) typeof(AbVerData).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            LoginManager.IsLogin = false;
            GlobalControl._account = null;
            GameResultCtrl.IsHistory = false;

            // Both new_ver and last_ver are "1.0". The update test overwrites this file with
            // "1.3.0" and lowers the app version to force the update prompt.
            Write("tks/v1/version.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"new_ver\":\"1.0\",\"last_ver\":\"1.0\"}}");
            // Default settings: level "TK English_A1", no game choice and study_part "01". The
            // first part of custom_task follows the personal-task switch: the settings test turns
            // it off and sees "1_10" saved as "0_10". Tests needing other values rewrite this file
            // before logging in.
            Write("tks/v1/setting/stu01.json", "{\"code\":200,\"data\":{\"level\":\"TK English_A1\",\"game_select\":[],\"eye_tips\":20,\"study_part\":\"01\"," +
                                               "\"background_music\":\"1\",\"custom_task\":\"1_3\",\"first_study\":\"0\"}}");
            // Old review scores of 40 for apple and 50 for s1; the review test requires the newly
            // uploaded scores to be higher than these.
            Write("tks/v1/review/stu01.json", "{\"code\":200,\"data\":{\"word\":[{\"word\":\"apple\",\"textbook\":\"TK English\",\"level\":\"A1\",\"unit\":\"1\",\"score\":40}]," +
                                              "\"sentence\":[{\"word\":\"s1\",\"textbook\":\"TK English\",\"level\":\"A1\",\"unit\":\"1\",\"score\":50}]}}");
            // A single unstudied card (is_study 0) for TK English A1 unit 2. Finishing it posts
            // is_study 1 with the average score.
            Write("tks/v1/today_task/stu01.json", "{\"code\":200,\"type\":1,\"id\":7,\"data\":[{\"id\":1,\"textbook\":\"TK English\",\"level\":\"A1\",\"unit\":\"2\",\"is_study\":0}]}");
            // Unit 1 is learned with 85 and unit 2 is current. The task map therefore lights three
            // stars on unit 1, unlocks unit 2 and locks unit 3.
            Write("tks/v1/study_plan/stu01.json", "{\"code\":200,\"data\":{\"now_unit\":\"2\",\"had_learn\":[{\"unit\":\"1\",\"score\":85}]}}");
            // One past study of unit 1, in which apple scored 90; the history test reads that 90
            // back from NowHisData.
            Write("tks/v1/history/stu01.json", "{\"code\":200,\"data\":[{\"textbook\":\"TK English\",\"level\":\"A1\",\"unit\":\"1\",\"score\":85," +
                                               "\"word_score\":[{\"word\":\"apple\",\"score\":90}],\"sentence_score\":[],\"start_time\":\"1765353600\",\"end_time\":\"1765353900\"}]}");
            Write("tks/v1/words_data/stu01.json", "{\"code\":200,\"data\":{\"word\":[{\"word\":\"apple\",\"total_score\":70}]}}");
            // Replies that only report success, for the task-result and today-task uploads.
            Write("tks/v1/set_today_task.json", "{\"code\":200}");
            Write("tks/v1/task_data.json", "{\"code\":200}");
            // Logout and account deletion succeed; use_time reports "0" time left.
            Write("tks/v1/logout.json", "{\"errorinfo\":{\"errorid\":1}}");
            Write("tks/v1/revoke_user.json", "{\"errorinfo\":{\"errorid\":1}}");
            Write("tks/v1/use_time.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"timesleft\":\"0\"}}");
            // Lists five packages, each at version 1. One login test rewrites this list to hold
            // only word and book, and loading must still fetch masterpdata.
            Write("download/android/VersionData.json", "{\"versions\":[{\"name\":\"word\",\"version\":\"1\"},{\"name\":\"book\",\"version\":\"1\"}," +
                                                       "{\"name\":\"masterpdata\",\"version\":\"1\"},{\"name\":\"tk_a1\",\"version\":\"1\"},{\"name\":\"tkp_book1\",\"version\":\"1\"}]}");
            // In TK English A1, unit 2 has cat, dog, s2 and dialogue d1, so its words_data request
            // carries "cat_dog_s2" and the line "Hello.". Unit 3 has only "egg", which the Prepare
            // page shows. The TK Phonics book and the phonics data serve phonics lessons.
            Zip("download/android/book.ab", ("CourseData.json", "{\"courses\":[],\"versionnames\":[]}"),
                ("MasterWordList.json", "{\"wordlist\":[{\"word\":\"apple\",\"IPA\":\"ae p l\"},{\"word\":\"cat\",\"IPA\":\"k ae t\"}]}"),
                ("MasterSentenceList.json", "{\"sentenceslist\":[{\"id\":\"s1\",\"sentence\":\"I like apples.\"},{\"id\":\"s2\",\"sentence\":\"The cat is big.\"},{\"id\":\"TKP11S01\",\"sentence\":\"The cat has a hat.\"},{\"id\":\"TKP11S02\",\"sentence\":\"A rat sat.\"}]}"),
                ("MasterDialogueList.json", "{\"dialoguelist\":[{\"id\":\"d1\",\"speakers\":[\"A\",\"B\"],\"lines\":[{\"s\":0,\"line\":\"Hello.\"},{\"s\":1,\"line\":\"Hi.\"}]}]}"),
                // 自然拼读书 1 第 1 课：单词是拼读数据的编号，句子的文字在句子表里（GetSents 读的地方）、在拼读数据里是 TKP-级别-单元-编号
                ("MasterPhonicsDataList.json", "{\"AllData\":[{\"id\":\"W01\",\"data\":\"cat\"},{\"id\":\"W02\",\"data\":\"hat\"},{\"id\":\"TKP-1-1-TKP11S01\",\"data\":\"The cat has a hat.\"},{\"id\":\"TKP-1-1-TKP11S02\",\"data\":\"A rat sat.\"}]}"),
                ("book_tkp.json", "{\"name\":\"TK Phonics\",\"Levels\":[{\"name\":\"1\",\"Units\":[{\"name\":\"1\",\"words\":[\"W01\",\"W02\"],\"sentences\":[\"TKP11S01\",\"TKP11S02\"],\"dialogues\":[]}]}]}"),
                ("book_tk.json", "{\"name\":\"TK English\",\"Levels\":[{\"name\":\"A1\",\"Units\":[{\"name\":\"1\",\"words\":[\"apple\"],\"sentences\":[\"s1\"],\"dialogues\":[]}," +
                                 "{\"name\":\"2\",\"words\":[\"cat\",\"dog\"],\"sentences\":[\"s2\"],\"dialogues\":[\"d1\"]},{\"name\":\"3\",\"words\":[\"egg\"],\"sentences\":[],\"dialogues\":[]}]}]}"));
            // tk_a1.ab is the A1 book that the review and the download bars fetch; the
            // review-download test deletes it.
            Zip("download/android/word.ab", ("model.txt", "words"));
            Zip("download/android/masterpdata.ab", ("W01.png", "cat"), ("W02.png", "hat"), ("TKP11S01.mp3", "audio"), ("TKP11S02.mp3", "audio"));
            Zip("download/android/tkp_book1.ab", ("readme.txt", "TK Phonics 1"));
            Zip("download/android/tk_a1.ab", ("readme.txt", "TK English A1"));
        }

        /// <summary>
        /// Resets state that lives beyond one test. The steps must come before base.Dispose so the
        /// base teardown runs last.
        /// </summary>
        public override void Dispose()
        {
            // Each list is cleared and refilled rather than replaced, so any code holding the list
            // objects sees the restored contents.
            Director.WordGames.Clear(); Director.WordGames.AddRange(wordGames);
            Director.SentenceGames.Clear(); Director.SentenceGames.AddRange(sentenceGames);
            Application.version = version;
            // 下一个测试像新启动的应用：没有评测引擎、载入的包、课本表（TK 状态由 Harness 重置）
            FenraRa.AiEngineManager.Instance.DeleteEngin();
            new_Engine.AssetbundleManager.InitReviewBook();
            new_Engine.AssetbundleManager.WordBundle = new_Engine.AssetbundleManager.PBookBundle = new_Engine.AssetbundleManager.BookBundle = new_Engine.AssetbundleManager.BookListBundle = null;
            // Every non-public static field of BookTool is set to null, so cached book tables are
            // read again in the next test.
            foreach (var f in typeof(BookTool).GetFields(BindingFlags.NonPublic | BindingFlags.Static)) f.SetValue(null, null);
            GameResultCtrl.IsHistory = false;
            LoginManager.IsLogin = false;
            // PlayToTheResult points this variable at a generated voice file; clearing it leaves
            // the next test without microphone input.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
            base.Dispose();
        }

        protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        /// <summary>
        /// False when the path is not found as well as when the object is inactive.
        /// </summary>
        protected static bool Shown(string path) => Player.Host.FindPath(path)?.activeInHierarchy == true;

        /// <summary>在登录页用账号密码登录，等到主界面读完设置、复习和今日任务。</summary>
        protected void LogInToMain()
        {
            Load("Login_Android");
            // Lets the login page finish starting up before typing into it.
            Do("frames 15");
            Do("type Canvas/LoginManager/LoginBar/Account stu01");
            Do("type Canvas/LoginManager/LoginBar/PassWordObj/PassWord 123456");
            Do("click Canvas/LoginManager/LoginBar/LoginBtn");
            // The review bar appears only after the settings, review and today-task replies are
            // in. The 100-step wait fails the test if login stalls.
            Assert.True(FrameLoop.StepUntil(() => Scene == "Main_Android" && Shown("Canvas/ReviewBar"), 100));
        }

        /// <summary>自由学习：打开这本书的页（tab），第一次先下载这一级（level）的课本，再打开它的单元表，点单元（unit）开始学习。</summary>
        protected static void StudyFreeUnit(string tab, string level, string unit)
        {
            Do("click Canvas/MainManager/FreeBtn");
            // tab is the name of a book button, level the full path of a level entry, and unit a
            // list entry name such as "TK English_A1_3".
            Do("click Canvas/TKFreeBar/BtnBar/" + tab);
            Do("frames 12");
            // The first click on a level without a downloaded book opens the download bar. After
            // the download ends, the second click on the same level opens the unit list.
            Do("click " + level);
            Do("click Canvas/TKFreeBar/DownBar/YesBtn");
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/TKFreeBar/OverBar"), 20));
            Do("click Canvas/TKFreeBar/OverBar/OkBtn");
            Do("frames 12");
            Do("click " + level);
            Do("click Canvas/TKFreeBar/Unit/List/" + unit + "/Btn");
        }

        /// <summary>卡片检查通过后的状态：登录得到的课程卡里有这一级且未到期（服务器替身从不给出这样的卡）。</summary>
        protected static void GiveCard(string id)
        {
            // Changes the logged-in user data in place and hands it back through SetCardData, so
            // the card checks see the new card. A timeleft of 36000 shows as 10.00 hours, by the
            // same rule under which 7200 shows 2.00 hours in the card panel test.
            var data = TKData.Instance.UserData;
            data.card = new List<LoginData.DataObj.CardObj> { new LoginData.DataObj.CardObj { id = id, endtime = "4102444800", timeleft = "36000" } };
            TKData.Instance.SetCardData(data);
        }
    }
}
