// 小游戏（读单词、读句子、对话练习与角色互换、翻牌配对、抽奖转盘、自然拼读段落朗读）：登录，教材页打开 TKA 的单元 TKA11（课程卡检查通过后），Prepare 的开始按钮由 Director 开始游戏，用户点按、录音（麦克风取 UNITY_MIC_WAV：响亮的录音得高分，静音 0 分）直到结束。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public abstract class GameRunHarness : ServerHarness
    {
        /// <summary>
        /// Unit code used to open the book unit; the unit package name and the unit JSON file name
        /// below are derived from the same code in lower and upper case.
        /// </summary>
        protected const string Unit = "TKA11";
        protected static readonly string[] Words = { "apple", "banana", "cat", "dog", "egg" };
        /// <summary>
        /// Copies of the static game lists, taken before any test runs; StartGames rewrites those
        /// lists in place, so Dispose needs these copies to put them back for the next test.
        /// </summary>
        private readonly List<string> tkaWordGames = Director.TKAWordGames.ToList(), tkaSentenceGames = Director.TKASentenceGames.ToList();

        protected GameRunHarness()
        {
            // Seeds the files the app downloads at start-up; the VersionData entries name the
            // word, book and unit packages written just below, so each entry has a matching
            // archive.
            Write("download/SSound_Version.json", "{\"version\":\"2\"}");
            Zip("download/SSound.zip", ("eval/", ""), ("eval/model.txt", "offline scoring model"));
            Write("download/VersionData.json", "{\"versions\":[{\"name\":\"word\",\"version\":\"3\"},{\"name\":\"book\",\"version\":\"3\"},{\"name\":\"school_tka11_0\",\"version\":\"1\"}]}");
            // 单元包（教材页的单元块下载到保存文件夹）：句子与对话的音频
            Zip("download/school_tka11_0.ab", new[] { "TKA11S01", "TKA11S02", "TKA11D0101", "TKA11D0102", "TKA11D0103" }.Select(id => (id + ".mp3", "audio")).ToArray());
            // One mp3 per entry in Words, so every word the unit lists has audio in the word
            // package.
            var wordAudio = new List<(string, string)>();
            foreach (var w in Words) wordAudio.Add((w + ".mp3", "audio"));
            Zip("download/word.ab", wordAudio.ToArray());
            // The unit JSON ties the unit to five words, two sentence ids and one dialogue; that
            // dialogue alternates speakers 0, 1, 0 over three lines, which is why the role-swap
            // tests expect grades for exactly three lines and the per-line ids D0101 to D0103.
            Zip("download/book.ab",
                ("CourseData.json", "{\"courses\":[{\"courseid\":\"SCHOOL\",\"coursename\":\"School English\",\"books\":[{\"version\":\"TKA\",\"grades\":[1]}]}],\"versionnames\":[{\"version\":\"TKA\",\"name\":\"TK English A\"},{\"version\":\"A1\",\"name\":\"English A1\"}]}"),
                ("MasterWordList.json", "{\"wordlist\":[{\"word\":\"apple\",\"IPA\":\"ae p l\"},{\"word\":\"banana\",\"IPA\":\"b ax n aa n ax\"},{\"word\":\"cat\",\"IPA\":\"k ae t\"},{\"word\":\"dog\",\"IPA\":\"d oh g\"},{\"word\":\"egg\",\"IPA\":\"e g\"}]}"),
                ("MasterSentenceList.json", "{\"sentenceslist\":[{\"id\":\"TKA11S01\",\"sentence\":\"I like apples.\"},{\"id\":\"TKA11S02\",\"sentence\":\"The cat is big.\"}]}"),
                ("MasterDialogueList.json", "{\"dialoguelist\":[{\"id\":\"TKA11D0101\",\"speakers\":[\"Tom\",\"Amy\"],\"lines\":[{\"s\":0,\"line\":\"Hello, Amy.\"},{\"s\":1,\"line\":\"Hi, Tom.\"},{\"s\":0,\"line\":\"I like apples.\"}]}]}"),
                ("MasterPhonicsDataList.json", "{}"),
                ("SCHOOL_TKA11_0.json", "{\"book\":{\"words\":[\"apple\",\"banana\",\"cat\",\"dog\",\"egg\"],\"sentences\":[\"TKA11S01\",\"TKA11S02\"],\"dialogueids\":[\"TKA11D0101\"]}}"));
            // 有头像的学生（角色互换里“我”的头像）
            Write("login/stu01.json", "{\"account\":\"stu01\",\"username\":\"Tom\",\"phone\":\"13800000001\",\"avatar\":\"avatar/stu01.png\",\"authsoft\":\"3\"," +
                                      "\"card\":[{\"id\":\"TKAIYUN\",\"endtime\":\"1893456000\",\"timeleft\":\"360000\"}]}");
            // Image file at the avatar path that the login record points to.
            Write("avatar/stu01.png", "png");
            // 学生数据里这门课的记录（如 Data.GetScoreObj 所建）：教材页打开时 Data.LoadCourse 找到它
            Write("tks/v1/student_data/stu01.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"account\":\"stu01\",\"book\":[{\"courseid\":\"SCHOOL\",\"chosenbook\":\"TKA11\",\"words\":[],\"sentences\":[]}]}}");
            Data.masterDialogues = null; // Data.Init 只在第一次读对话清单（缓存在静态字段里）：从本测试的书包读
            // Loads the App scene and logs in; the constructor fails the test unless the book page
            // becomes current within 50 steps, so every test starts from the same page.
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
        }

        /// <summary>麦克风录到的声音：loud 为响亮的正弦音（读对），否则静音（没读）。</summary>
        protected void Speak(bool loud)
        {
            // Loud and silent clips each get one fixed file name, so whether a clip is loud
            // depends only on its name.
            var path = Path.Combine(Root, loud ? "loud.wav" : "silence.wav");
            // A clip is generated only when its file is missing and is reused afterward; the loud
            // one uses amplitude 20000 and the silent one amplitude 0.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", File.Exists(path) ? path : Wav(path, 30, amplitude: loud ? 20000 : 0));
        }

        /// <summary>教材页打开单元 TKA11（课程卡检查通过后），进 Prepare；有 game 时再点开始按钮（Director.StartRun）：
        /// TKA 的游戏表只留这个游戏，"Dialogue" 则先点对话页。</summary>
        protected void StartGames(string game = null)
        {
            // With no game the method stops here, leaving the test in Prepare so it can click the
            // buttons itself.
            OpenUnit(Unit);
            if (game == null) return;
            // For "Dialogue" the game lists are left alone; the dialogue tab alone decides what
            // runs.
            if (game == "Dialogue") Do("click CoreEngine/dialogueButton");
            else { Director.TKAWordGames.Clear(); Director.TKAWordGames.Add(game); Director.TKASentenceGames.Clear(); }
            Do("click CoreEngine/BeginGameBtn");
        }

        /// <summary>
        /// Restores both static game lists before the base teardown, so a game list shortened by
        /// one test does not carry over into the next.
        /// </summary>
        public override void Dispose()
        {
            Director.TKAWordGames.Clear(); Director.TKAWordGames.AddRange(tkaWordGames);
            Director.TKASentenceGames.Clear(); Director.TKASentenceGames.AddRange(tkaSentenceGames);
            base.Dispose();
        }

        /// <summary>
        /// Looks up the scene's controller object by its constant name; if the object is missing,
        /// GetComponent is called on null and throws a NullReferenceException.
        /// </summary>
        protected static T Game<T>() where T : Component => GameObject.Find(Constants.objGameController).GetComponent<T>();
    }

    public class BasicWordTests : GameRunHarness
    {
        [Fact]
        public void ReadAWordGivesStarsForEachOfFiveWordsAndGoesToTheResult()
        {
            // Word 0 is therefore loud, since it records before the loop can change the clip.
            Speak(true);   // 麦克风在录音开始前就定好：单数个词出声，双数个词静音
            StartGames("BasicWord");
            Assert.Equal("BasicWord", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            var game = Game<BasicWord>();
            for (int i = 0; i < 5; i++)
            {
                // The next-word button marks the end of scoring for the current word; the message
                // names the word index if the wait runs out.
                Assert.True(FrameLoop.StepUntil(() => game.nextWordButton.activeSelf, 300), "word " + i);
                // Sets the clip for the following word: at i=0, (0+1)%2 is 1, so word 1 is silent;
                // at i=1, 2%2 is 0, so word 2 is loud; the result is loud, silent, loud, silent,
                // loud.
                Speak((i + 1) % 2 == 0);
                Do("click CoreEngine/nextWordButton");
            }
            // Five scores, one per word whether silent or not; the first word was loud and the
            // second silent.
            Assert.Equal(5, game.scoreList.Count);
            Assert.True(game.scoreList[0] > 0);
            Assert.Equal(0, game.scoreList[1]);
            Assert.Equal(5, Data.runData.wordList.Count);
            // The run score equals the sum of the three loud words, so the silent words add
            // nothing to it.
            Assert.Equal(game.scoreList[0] + game.scoreList[2] + game.scoreList[4], Data.runTaskData.runScore);
            Assert.True(Data.student._starCount >= 10);
            // After the last word the game shows its own next button, which leads to the result
            // scene.
            Assert.True(FrameLoop.StepUntil(() => game.nextButton.activeSelf, 100));
            Do("click CoreEngine/nextButton");
            Assert.True(FrameLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameResult", 100));
        }
    }
}

namespace Tests
{
    public class BasicSentTests : GameRunHarness
    {
        [Fact]
        public void ReadASentenceAsksAgainAfterSilenceAndMovesOnAfterAGoodReading()
        {
            StartGames("TKASent");
            var game = Game<BasicSent>();
            // The sentence order is not fixed, so either sentence may come first.
            Assert.True(FrameLoop.StepUntil(() => game.sentText.text == "I like apples." || game.sentText.text == "The cat is big.", 100));
            // Kept so the test can later check that the game moved on to the other sentence.
            var first = game.sentText.text;
            // 没有麦克风：点录音只出提示；关掉提示、接上麦克风后再点就录音
            Environment.SetEnvironmentVariable("UNITY_MIC", "none");
            try
            {
                Do("click CoreEngine/recordButton");
                Assert.True(FrameLoop.StepUntil(() => Player.Host.FindPath("Canvas/ConfirmGroup(Clone)")?.activeInHierarchy == true, 100));
            }
            finally { Environment.SetEnvironmentVariable("UNITY_MIC", null); }
            // The dialog text is read only after the microphone is back, since it is already on
            // screen.
            Assert.StartsWith("Microphone not detected", TextAt("Canvas/ConfirmGroup(Clone)/ConfirmDialog/DetailsText"));
            Do("click Canvas/ConfirmGroup(Clone)/ConfirmDialog/YesButton");
            Speak(false);
            Do("click CoreEngine/recordButton");
            // The stop button shows while the recording is running and hides when it ends, so the
            // two waits bracket one recording.
            Assert.True(FrameLoop.StepUntil(() => game.stopButton.activeSelf, 100));
            Assert.True(FrameLoop.StepUntil(() => !game.stopButton.activeSelf, 200));
            // 静音 0 分：不给星，再放一遍原音、重录
            Assert.True(FrameLoop.StepUntil(() => game.stopButton.activeSelf, 200));
            // A silent attempt leaves no score entry.
            Assert.Empty(game.scoreList);
            // Switched to loud before the automatic retake starts recording.
            Speak(true);
            Assert.True(FrameLoop.StepUntil(() => game.nextSentenceButton.gameObject.activeSelf, 300));
            // A loud reading scores 100, and the sentence text is then shown in green markup.
            Assert.Equal(100, game.scoreList[0]);
            Assert.Contains("<color=#33ff33>", game.sentText.text);
            Do("click CoreEngine/nextSentenceButton");
            Assert.NotEqual(first, game.sentText.text);
            // 听原音、听自己的录音，之后仍能录音
            Do("click CoreEngine/modelButton");
            // The model button plays the clip named by the sentence id from the unit package, so
            // the expected name follows from whichever sentence is now shown.
            Assert.Equal(game.sentText.text == "I like apples." ? "TKA11S01" : "TKA11S02", Game<AudioController>().soundPlayer.clip.name);
            Do("frames 15");
            Do("click CoreEngine/replayButton");
            Do("frames 40");
            // The microphone is still loud, so this recording should also score well and bring
            // back the next-sentence button.
            Do("click CoreEngine/recordButton");
            Assert.True(FrameLoop.StepUntil(() => game.nextSentenceButton.gameObject.activeSelf, 300));
            Do("click CoreEngine/nextSentenceButton");
            Assert.True(FrameLoop.StepUntil(() => game.nextButton.activeSelf, 100));
            // Both sentences of the unit appear in the run data.
            Assert.Equal(2, Data.runData.sentenceDict.Count);
            // 每句的成绩按句子 id 上传
            Assert.True(FrameLoop.StepUntil(() => Posted("/tks/v1/word_sentence").Contains("TKA11S02"), 20));
            // By the time the second id has been posted, the first should already be in the posted
            // data.
            Assert.Contains("TKA11S01", Posted("/tks/v1/word_sentence"));
            // Two sentences at 100 each give 200; the silent first attempt added nothing.
            Assert.Equal(200, Data.runTaskData.runScore);
            Do("click CoreEngine/nextButton");
            Assert.True(FrameLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameResult", 100));
        }

        [Fact]
        public void AWeakWordSaidBadlyThreeTimesLetsTheSentenceBeReadAgain()
        {
            StartGames("TKASent");
            var game = Game<BasicSent>();
            Assert.True(FrameLoop.StepUntil(() => game.sentText.text == "I like apples." || game.sentText.text == "The cat is big.", 100));
            // 只有第一个词出声：整句低分，先逐个练读得差的词（加粗）
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Wav(Path.Combine(Root, "short.wav"), 0.3));
            Do("click CoreEngine/recordButton");
            // Bold tags mark the words that scored poorly and are now being practised one by one.
            Assert.True(FrameLoop.StepUntil(() => game.sentText.text.Contains("<B>"), 300));
            // 这些词一直没读出来：每个词读三次后不再缠着它，之后回到整句重读
            Speak(false);
            // The wait allows up to 3000 steps, since each weak word gets three silent attempts
            // before the game drops it.
            Assert.True(FrameLoop.StepUntil(() => !game.sentText.text.Contains("<B>"), 3000));
            // Once the word practice ends, the scorer's text is back to the whole sentence that
            // was shown.
            Assert.Equal(game.sentText.text.Contains("apples") ? "I like apples." : "The cat is big.", Chivox.SentText);
        }
    }
}

namespace Tests
{
    public class DialogueTests : GameRunHarness
    {
        // 逐句练习时录音模块挂在当前句下（各句同名，路径只到得了第一句），点它自己的录音按钮
        private static void Record(Dialogue dialogue)
        {
            // Cleared first, so the later wait for IsShow reflects only this recording.
            DialogueGame.IsShow = false;
            // Recording waits until the playback of the line has stopped.
            Assert.True(FrameLoop.StepUntil(() => !GameObject.Find("CoreEngine").GetComponent<AudioController>().isPlaying, 30));
            // The click handler is invoked directly on this module's button, without a path
            // lookup.
            dialogue.voiceModule.GetComponent<FenraRa.VoiceModule>().recordButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        }

        [Fact]
        public void PauseDuringARecordingStopsItAndQuitGoesBackToTheApp()
        {
            StartGames("Dialogue");
            var dialogue = UnityEngine.Object.FindObjectOfType<Dialogue>();
            var first = dialogue.GetComponentsInChildren<DialogueContent>()[0];
            Assert.True(FrameLoop.StepUntil(() => dialogue.voiceModule.parent == first.transform, 30));
            Speak(true);
            Record(dialogue);
            // A few steps let the recording begin before the pause is pressed.
            FrameLoop.Step(3);
            Do("click Canvas/DialogueControl/PauseButton");
            Assert.True(DialogueControl.isPause);
            // 录音就此停下、评分：不等录音时间到
            Assert.True(FrameLoop.StepUntil(() => DialogueGame.IsShow, 5));
            Do("click Canvas/DialogueControl/pauseMenu/ContinueButton");
            Assert.False(DialogueControl.isPause);
            Do("click Canvas/DialogueControl/PauseButton");
            // Quitting returns to App and clears the current task.
            Do("click Canvas/DialogueControl/pauseMenu/QuitButton");
            Assert.True(FrameLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "App", 5));
            Assert.Null(Data.task);
        }

        [Fact]
        public void DialoguePractiseLineByLineThenSwapRolesAndShowTheScorePanel()
        {
            // Prepare：点对话页，再点开始：Director.StartRun 的播放列表只有对话
            StartGames();
            Do("click CoreEngine/dialogueButton");
            Do("click CoreEngine/BeginGameBtn");
            Assert.True(FrameLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Dialogue", 20));
            // One step lets the dialogue lines spawn before they are looked up.
            FrameLoop.Step();
            var dialogue = UnityEngine.Object.FindObjectOfType<Dialogue>();
            var lines = dialogue.GetComponentsInChildren<DialogueContent>();
            Assert.Equal(3, lines.Length);
            Assert.Equal("Hello, Amy.", lines[0].transform.Find("content").GetComponent<UnityEngine.UI.Text>().text);
            // 第一句自动播放，录音模块移到第一句下
            Assert.True(FrameLoop.StepUntil(() => dialogue.voiceModule.parent == lines[0].transform, 30));
            Speak(false);
            Assert.True(FrameLoop.StepUntil(() => !GameObject.Find("CoreEngine").GetComponent<AudioController>().isPlaying, 30));
            // Here the path reaches the module because it sits under the first line, whose object
            // the path resolves to.
            Do("click Canvas/Dialogue/dialoguePrefab(Clone)/voiceModule/recordButton");
            Assert.True(FrameLoop.StepUntil(() => DialogueGame.IsShow, 200));
            // The silent recording scores 0, shown on the first line's score group.
            Assert.Equal("0", lines[0].scoreGroup.GetComponent<SentenceScore>().scoreText.text);
            // 点第二句：播放它，再录音（读对）
            Do("click Canvas/Dialogue/dialoguePrefab(Clone)#2");
            Assert.True(FrameLoop.StepUntil(() => dialogue.voiceModule.parent == lines[1].transform, 30));
            Speak(true);
            Record(dialogue);
            Assert.True(FrameLoop.StepUntil(() => DialogueGame.IsShow, 200));
            Assert.Equal("100", lines[1].scoreGroup.GetComponent<SentenceScore>().scoreText.text);
            // The recording of line index 1 is saved as 1.wav under the student's DialogueAudios
            // folder.
            Assert.True(File.Exists(Path.Combine(Application.streamingAssetsPath, "stu01", "DialogueAudios", "1.wav")));

            // 角色互换：先扮演 Tom（第 1、3 句，读对），再扮演 Amy（第 2 句，不出声）
            Do("click Canvas/Dialogue/SwapButton");
            // The true argument includes inactive objects, since the score panel stays hidden
            // until the swap ends.
            var score = UnityEngine.Object.FindObjectOfType<DialogueScoreControl>(true);
            var amy = false;
            // The microphone stays loud for speaker 0; the flag switches it to silent exactly
            // once, when speaker 1 becomes current.
            Assert.True(FrameLoop.StepUntil(() =>
            {
                if (!amy && InterChangeModuleManager.nowSpeaker == 1) { amy = true; Speak(false); }
                return score.gameObject.activeSelf;
            }, 1500));
            Assert.Equal(new List<int> { 100, 0, 100 }, score.wordGrade);
            // The average of 100, 0 and 100 is 66.67, and the text shows 66.
            Assert.Equal("66", score.wordGradeText.text);
            Assert.Equal(3, score.scoreItes.Count);
            // A failed line is shown in the orange-red color.
            Assert.Equal("<color=#FF3C00>Amy: Hi, Tom.</color>", score.scoreItes[1].transform.Find("SentText").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(300, Data.runTaskData.runScore);
            // 在评分面板上点一句重录（读对）：该句与平均分更新
            Speak(true);
            DialogueGame.IsShow = false;
            // Score items are named by line index and line id, so this path picks the second line.
            Do("click Canvas/DialogueControl/ScorePanel/leftPanel/1_TKA11D0102");
            Assert.True(FrameLoop.StepUntil(() => DialogueGame.IsShow, 200));
            // After the retake scores 100, the average becomes 300/3 = 100, and the line turns
            // green.
            Assert.Equal("100", score.wordGradeText.text);
            Assert.Equal("<color=#00BE49>Amy: Hi, Tom.</color>", score.scoreItes[1].transform.Find("SentText").GetComponent<UnityEngine.UI.Text>().text);
            Do("click Canvas/DialogueControl/ScorePanel/BackButton");
            // The back button on the score panel returns to Prepare.
            Assert.True(FrameLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Prepare", 20));
        }

        private static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        [Fact]
        public void FirstFormRoleSwapFromPrepareRecordsEachLineUnderItsDialogueIdThenShowsTheScorePanel()
        {
            // Prepare：点对话页，再点开始（学生数据里有这门课的记录：Data.LoadCourse 找到课程对象）
            Speak(true);
            StartGames("Dialogue");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Dialogue", 20));
            // Reference to the practice list's first line, kept to show later that the role swap
            // leaves its score empty.
            var practice = UnityEngine.Object.FindObjectOfType<Dialogue>().GetComponentsInChildren<DialogueContent>()[0];

            // 角色互换的第一种形式：先扮演 Tom（第 1、3 句，读对），提示换角色后扮演 Amy（第 2 句，不出声）
            Do("click Canvas/Dialogue/InterchangeButton");
            var swap = UnityEngine.Object.FindObjectOfType<InterchangeDialogue>();
            var score = UnityEngine.Object.FindObjectOfType<DialogueScoreControl>(true);
            Assert.True(FrameLoop.StepUntil(() => swap.tip.activeSelf, 1000));
            Assert.Equal("I like apples.", Chivox.SentText);
            Speak(false);
            Assert.True(FrameLoop.StepUntil(() => score.gameObject.activeSelf, 1000));
            Assert.False(swap.gameObject.activeSelf);
            Assert.Equal(new List<int> { 100, 0, 100 }, score.wordGrade);
            Assert.Equal("Hi, Tom.", Chivox.SentText);
            Assert.Equal("", practice.scoreGroup.GetComponent<SentenceScore>().scoreText.text);   // 第一句的分数落在角色互换里，不在练习列表上
            // 每句一次，用对话练习的句子 id 上传
            var ids = System.Text.RegularExpressions.Regex.Matches(Posted("/tks/v1/word_sentence"), "TKA11D01[0-9A-Z]*").Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value);
            Assert.Equal(new[] { "TKA11D0101", "TKA11D0102", "TKA11D0103" }, ids.OrderBy(id => id));
        }
    }
}

namespace Tests
{
    public class TouchcardmatchTests : GameRunHarness
    {
        [Fact]
        public void CardFlipKeepsMatchingPairsTurnsBackOthersAndEndsWithNext()
        {
            StartGames("Touchcardmatch");
            var game = Game<Touchcardmatch>();
            FrameLoop.Step();
            var cards = game.wordCardPanel.GetComponentsInChildren<PictuerManager>();
            // Eight cards hold four distinct words, each one of the unit's five words.
            Assert.Equal(8, cards.Length);
            Assert.Equal(4, new HashSet<string>(Array.ConvertAll(cards, c => c.word)).Count);
            Assert.All(cards, c => Assert.Contains(c.word, Words));
            // 两张不同的单词：2 秒后翻回去
            var a = cards[0];
            // Picks a card whose word differs from the first one, so the two cannot match.
            var b = Array.Find(cards, c => c.word != a.word);
            Flip(a); Flip(b);
            // The list of face-up cards empties once the mismatched pair turns back, and neither
            // card is marked as matched.
            Assert.True(FrameLoop.StepUntil(() => game.pictuerManagerList.Count == 0, 40));
            Assert.False(a.isOK);
            // 四对相同的单词
            foreach (var w in new HashSet<string>(Array.ConvertAll(cards, c => c.word)))
            {
                var pair = Array.FindAll(cards, c => c.word == w);
                Flip(pair[0]); Flip(pair[1]);
                // The wait also accepts the next button, because the last pair can end the game
                // before the list empties.
                Assert.True(FrameLoop.StepUntil(() => pair[0].isOK && game.pictuerManagerList.Count == 0 || game.nextButton.activeSelf, 40));
            }
            Assert.True(game.nextButton.activeSelf);
            Do("click CoreEngine/nextButton");
            Assert.True(FrameLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameResult", 100));
        }

        // 牌都同名（路径分不清），点这张牌正面的按钮
        private static void Flip(PictuerManager card) => card.transform.Find("CardImage1").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    }
}

namespace Tests
{
    /// <summary>
    /// Uses the plain harness: the LuckDraw scene is loaded directly, without the server setup.
    /// </summary>
    public class LuckDrawTests : Harness
    {
        [Fact]
        public void LuckDrawTurnsToTheGivenPrizeAndIgnoresAnIndexOutOfRange()
        {
            Load("LuckDraw");
            var draw = UnityEngine.Object.FindObjectOfType<LuckDraw>();
            // Placing award i at x = 100·i gives every award a distinct position, so the frame's
            // position shows which award it stopped on.
            for (int i = 0; i < draw._AwardList.Length; i++) draw._AwardList[i].position = new Vector3(100 * i, 0, 0);
            // Index 12 is out of range: the draw is ignored and the frame stays hidden.
            Do("type Canvas/LuckDraw/_InputField 12");
            Do("click Canvas/LuckDraw/DrawButton");
            Assert.False(draw._Kuang.gameObject.activeSelf);
            Do("type Canvas/LuckDraw/_InputField 3");
            Do("click Canvas/LuckDraw/ArrowButton");
            Do("click Canvas/LuckDraw/AwardsButton");
            Do("frames 60");
            Do("click Canvas/LuckDraw/DrawButton");
            Assert.True(draw._Kuang.gameObject.activeSelf);
            Do("frames 60");
            // The frame stops on award 3, not on its neighbour.
            Assert.Equal(draw._AwardList[3].position, draw._Kuang.position);
            Assert.NotEqual(draw._AwardList[2].position, draw._Kuang.position);
            // The last argument compares the angles to one decimal place.
            Assert.Equal(135f, draw._Arrow.eulerAngles.z, 1);
            Assert.Equal(108f, draw._Awards.eulerAngles.z, 1);
        }
    }
}

namespace Tests
{
    public class PhonicsParagraphTests : TkHarness
    {
        [Fact]
        public void APhonicsUnitFromFreeStudyPlaysItsGameThenTheParagraphIsReadAloudScoredAndEndsInTheResult()
        {
            // 游戏只选转盘（服务器上的设置）；书 1 第 1 课的单词、句子、拼读数据在 TkHarness 的书包里
            Write("tks/v1/setting/stu01.json", "{\"code\":200,\"data\":{\"level\":\"TK English_A1\",\"eye_tips\":20,\"study_part\":\"01\",\"custom_task\":\"1_3\",\"first_study\":\"0\",\"game_select\":[" +
                string.Join(",", Director.WordGames.Concat(Director.SentenceGames).Select(g => "{\"game\":\"" + g + "\",\"select\":" + (g == "Turntable" ? "true" : "false") + "}")) + "]}}");
            // A loud clip is used for every recording in this test.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Wav(Path.Combine(Root, "voice.wav"), 30, amplitude: 20000));

            LogInToMain();
            GiveCard("TKPHONICS");
            Do("click Canvas/ReviewBar/CloseBtn");
            Do("click Canvas/TodayTaskBar/CloseBtn");
            StudyFreeUnit("TK Phonics", "Canvas/TKFreeBar/Bars1/TK Phonics/1", "TK Phonics_1_1");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Turntable", 50));
            Do("frames 100");
            // Two spins, each followed by one recording.
            for (int i = 0; i < 2; i++)
            {
                Do("click CoreEngine/turntable");
                Do("frames 300");
                Do("click CoreEngine/voiceModule/recordButton");
                Do("frames 100");
            }
            Do("click CoreEngine/NextPanel/nextButton");
            Assert.True(FrameLoop.StepUntil(() => Scene == "PhonicsPGame", 30));

            var game = GameObject.Find(Constants.objGameController).GetComponent<PGameManager>();
            // The paragraph text comes from the phonics data in the harness's book package.
            Assert.Equal("The cat has a hat.\nA rat sat.\n", game.Content.text);
            Do("click CoreEngine/Btn_Play");
            Do("click CoreEngine/Btn_Record");
            // The fifth star slot lights up after the scored reading.
            Assert.True(FrameLoop.StepUntil(() => game.AllStars.transform.GetChild(4).GetChild(0).gameObject.activeSelf, 300));
            Assert.Contains("<color=#33ff33>cat</color>", game.Content.text);
            // The stored paragraph score is 100, matching the loud clip.
            Assert.Equal(100, TalnoRex.TKData.Instance.NowData.Study.Pdata.score);
            Do("click CoreEngine/Btn_Over");
            Assert.True(FrameLoop.StepUntil(() => Scene == "GameResult", 20));
            // The result screen counts one paragraph read out of one.
            Assert.Equal("1/1", TextAt("CoreEngine/counts/essays/essayCountText"));
            Do("click CoreEngine/FinishButton");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Main_Android", 20));
        }
    }
}
