// 一次学习：单元预习 Prepare → 游戏 BasicWord（按单词录音评分）→ 成绩页 GameResult → 上传、PDF。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs units and dictionary levels from Prepare through the games to GameResult, against a
    /// smaller catalogue of four TKA11 words and one sentence.
    /// </summary>
    public class StudyRunTests : ServerHarness
    {
        /// <summary>
        /// The same four words make up the word list and the TKA11 unit, in this order, and Prepare
        /// shows them in this order.
        /// </summary>
        private static readonly string[] Words = { "apple", "banana", "cat", "dog" };
        /// <summary>
        /// Copies of the static game lists, taken before any test changes them, so that Dispose can
        /// restore them.
        /// </summary>
        private readonly List<string> tkaWordGames = Director.TKAWordGames.ToList();
        private readonly List<string> tkaSentenceGames = Director.TKASentenceGames.ToList();

        public StudyRunTests()
        {
            Write("download/SSound_Version.json", "{\"version\":\"1\"}");
            Zip("download/SSound.zip", ("eval/", ""));
            // Only the two unit bundles used here are listed, each at version 1.
            Write("download/VersionData.json", "{\"versions\":[{\"name\":\"word\",\"version\":\"1\"},{\"name\":\"book\",\"version\":\"1\"},{\"name\":\"school_tka11_0\",\"version\":\"1\"},{\"name\":\"school_a_0\",\"version\":\"1\"}]}");
            Zip("download/word.ab", ("words.txt", "apple"));
            Zip("download/book.ab",
                ("CourseData.json", "{\"courses\":[{\"courseid\":\"SCHOOL\",\"coursename\":\"School English\",\"books\":[{\"version\":\"TKA\",\"grades\":[1]}]}],\"versionnames\":[{\"version\":\"TKA\",\"name\":\"TK English A\"},{\"version\":\"A1\",\"name\":\"English A1\"}]}"),
                ("MasterWordList.json", "{\"wordlist\":[" + string.Join(",", Words.Select(w => "{\"word\":\"" + w + "\",\"IPA\":\"" + w + "\"}")) + "]}"),
                ("MasterSentenceList.json", "{\"sentenceslist\":[{\"id\":\"TKA11S01\",\"sentence\":\"I like apples.\"}]}"),
                ("MasterDialogueList.json", "{}"), ("MasterPhonicsDataList.json", "{}"),
                ("SCHOOL_TKA11_0.json", "{\"book\":{\"words\":[\"apple\",\"banana\",\"cat\",\"dog\"],\"sentences\":[\"TKA11S01\"],\"paragraphids\":[],\"dialogueids\":[]}}"),
                ("SCHOOL_A_0.json", "{\"book\":{\"words\":[\"apple\",\"cat\"],\"sentences\":[],\"paragraphids\":[],\"dialogueids\":[]}}"));
            Zip("download/school_tka11_0.ab", ("apple.txt", "apple"));
            Zip("download/school_a_0.ab", ("apple.txt", "apple"));
            // Each upload the runs make gets an errorid 1 answer.
            foreach (var answer in new[] { "practice_time", "ipa_scores", "ipa_record", "word_sentence" })
                Write("tks/v1/" + answer + ".json", "{\"errorinfo\":{\"errorid\":1}}");
            Write("tks/v1/tk_pc.json", "{\"code\":200,\"info\":\"success\"}");
            // XDG_DESKTOP_DIR points to a Desktop folder under Root, which is where the tests look
            // for the report PDFs.
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Directory.CreateDirectory(Path.Combine(Root, "Desktop")).FullName);
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
        }

        /// <summary>
        /// UNITY_MIC_WAV is cleared so later tests record silence unless they set it again. The
        /// lists are refilled in place because tests change them in place through the same static
        /// properties.
        /// </summary>
        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
            Director.TKAWordGames.Clear(); Director.TKAWordGames.AddRange(tkaWordGames);
            Director.TKASentenceGames.Clear(); Director.TKASentenceGames.AddRange(tkaSentenceGames);
            base.Dispose();
        }

        [Fact]
        public void ATkaUnitWithoutDialoguePlaysTwoWordGamesAndOneSentenceGameAndCountsItsProgress()
        {
            OpenUnit("TKA11");
            Do("click CoreEngine/BeginGameBtn");

            // The first game is the current scene and the remaining ones are in Director.runGames.
            var played = new List<string> { SceneManager.GetActiveScene().name };
            Assert.Equal(0f, Data.runData.runProgress);
            played.AddRange(Director.runGames);
            // A unit with no dialogue plays three different games: two word games and one sentence
            // game.
            Assert.Equal(3, played.Distinct().Count());
            Assert.Equal(2, played.Count(Director.TKAWordGames.Contains));
            Assert.Equal(1, played.Count(Director.TKASentenceGames.Contains));

            Director.NextElement();
            FrameLoop.Step();
            // After one of the three games, progress is 1/3, compared to three decimal places.
            Assert.Equal(1f / 3, Data.runData.runProgress, 3);
            // The next scene is one of the two remaining games.
            Assert.Contains(SceneManager.GetActiveScene().name, played.Skip(1));
        }

        [Fact]
        public void ADictionaryLevelPlaysTwoWordGamesFromDifferentGroups()
        {
            // 词典页选字母 A，关卡图上选第一关（两个词只有一关：图上最后一个球）
            OpenLetter("A");
            Do("click Canvas/DicMapCtrl/Level5");
            FrameLoop.Step();
            // Inactive items are skipped, so only the level's words are counted.
            var items = UnityEngine.Object.FindObjectsOfType<PrepareItemCtrl>().Where(i => i.gameObject.activeInHierarchy).Select(i => i.GetContent());
            Assert.Equal(new[] { "apple", "cat" }, items);
            Do("click CoreEngine/BeginGameBtn");
            var played = new[] { SceneManager.GetActiveScene().name }.Concat(Director.runGames).ToList();
            Assert.Equal(2, played.Count);
            // Each of the two games comes from a different group in WordGameLists, so two groups
            // have a game in the run.
            Assert.Equal(2, Director.WordGameLists.Count(group => group.Intersect(played).Any()));
            Assert.Equal(new[] { "apple", "cat" }, Data.runTaskData.wordElementList.Select(e => e.id));
        }

        [Fact]
        public void PrepareScoresARecordingFromAVoicedWavAndFromSilence()
        {
            OpenUnit("TKA11");
            var items = UnityEngine.Object.FindObjectsOfType<PrepareItemCtrl>().Where(i => i.gameObject.activeInHierarchy && i.name.StartsWith("TkAWordImagePrefab")).ToList();
            Assert.Equal(Words, items.Select(i => i.GetContent()));

            // A five-second tone is recorded in place of microphone input.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Tone(5));
            Do("click CoreEngine/bookPrepare/TKAWords/TkAWordImagePrefab(Clone)");
            Assert.True(FrameLoop.StepUntil(() => items[0].isLearned, 100));
            var voiced = items[0].scoreImage.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text;
            // The voiced recording scores between 86 and 100 and is shown in green.
            Assert.Matches("<color=green>(8[6-9]|9[0-9]|100)</color>", voiced);
            Assert.Equal(items[0].smileSprite, items[0].icon.sprite);
            Assert.Contains("apple", Posted("/tks/v1/word_sentence"));
            var bank = File.ReadAllText(Data.GetStudentDataPath() + Constants.fileStudentWordBankData + ".json");   // 学生本地的单词库
            // The item shows the same score that was stored for apple in the student's word data.
            Assert.Equal(Data.FindStudentWord("apple").score, items[0].GetScore());
            Assert.Contains("\"apple\"", bank);

            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);   // 静音
            // The second item's button handler is invoked directly, without a simulated click.
            items[1].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(FrameLoop.StepUntil(() => items[1].isLearned, 100));
            // Silence scores 0, shown in red, with the crying icon.
            Assert.Equal("<color=red>0</color>", items[1].scoreImage.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(items[1].crySprite, items[1].icon.sprite);

            // 返回：上传练习时间，结束这次学习，回到 App
            Do("click CoreEngine/backButton");
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "App", 50));
            Assert.Contains("TKA11", Posted("/tks/v1/practice_time"));
            // Finishing the run clears the book's practice time.
            Assert.Null(Data.bookPracticeTime);
        }

        [Fact]
        public void ThePausePanelRestartsTheRunGoesBackToPrepareOrUploadsAndGoesHome()
        {
            // With WordMemory as the only word game and no sentence games, the run has a single
            // game.
            Director.TKAWordGames.Clear(); Director.TKAWordGames.Add("WordMemory");
            Director.TKASentenceGames.Clear();
            OpenUnit("TKA11");
            Do("click CoreEngine/BeginGameBtn");
            Do("frames 30");
            Do("click Canvas/BG/GameTopBar(Clone)/pauseButton");
            Assert.Null(UnityEngine.Object.FindObjectOfType<GameScorePanelCtrl>().ipaPane);   // 点了音标才由 CreateIpaPanel 创建
            var run = Data.runData;
            // Restart replaces Data.runData with a new run and sets the time scale back to 1.
            Do("click Canvas/ScorePanel(Clone)/Image/RefrushButton");
            Assert.NotSame(run, Data.runData);
            Assert.Equal(1f, Time.timeScale);
            Do("frames 30");
            Do("click Canvas/BG/GameTopBar(Clone)/pauseButton");
            // Exit goes back to Prepare, and Home uploads the run to tk_pc and returns to App.
            Do("click Canvas/ScorePanel(Clone)/Image/ExitButton");
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "Prepare", 20));
            Do("click CoreEngine/BeginGameBtn");
            Do("frames 30");
            Do("click Canvas/BG/GameTopBar(Clone)/pauseButton");
            Do("click Canvas/ScorePanel(Clone)/Image/HomeButton");
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "App", 50));
            Assert.Contains("TKA11", Posted("/tks/v1/tk_pc"));
        }

        [Fact]
        public void ADialoguesScoresAreWrittenAsAPdf()
        {
            OpenUnit("TKA11");
            Do("click CoreEngine/BeginGameBtn");
            CopyPdfAssets();
            // 对话结束时 DialogueScoreControl 持有的：对话各句与每句的分数
            var holder = new GameObject("DialogueScore");
            holder.SetActive(false);
            var scores = holder.AddComponent<DialogueScoreControl>();
            scores.dialogueObj = new DialogueObj { lines = new List<Lines> { new Lines { line = "Who is he?" }, new Lines { line = "He is my grandfather." } } };
            scores.wordGrade.AddRange(new[] { 88, 64 });
            scores.accuracy.AddRange(new[] { 90, 70 });
            scores.integrity.AddRange(new[] { 100, 80 });
            scores.fluencyOverall.AddRange(new[] { 80, 60 });

            scores.CreatPdf();
            FrameLoop.Step(2);
            // Single requires exactly one report PDF on the test desktop.
            var text = PdfText(Directory.GetFiles(Path.Combine(Root, "Desktop"), "Tom_*.pdf").Single());
            Assert.Contains("TKA B1 U1", text);
            Assert.Contains("1. Who is he?", text);
            Assert.Contains("2. He is my grandfather.", text);
            Assert.Contains("76", text);                 // 平均分 (88+64)/2
            // Every line of the report is an average of two scores: accuracy (90+70)/2=80,
            // completeness (100+80)/2=90, fluency (80+60)/2=70.
            Assert.Contains("Accuracy: 80", text);
            Assert.Contains("Complete: 90", text);
            Assert.Contains("Fluency: 70", text);
        }

        [Fact]
        public void ALimitedRecordingFindsWhichSentenceWasSaid()
        {
            OpenUnit("TKA11");
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Tone(4));
            Chivox.SentRec = null;
            // The candidate sentences are separated by "|".
            Chivox.StartRecord("I like apples.|The cat sees a dog.", FenraRa.AiEngine.RecordType.LIMITED, 3f);
            Assert.True(FrameLoop.StepUntil(() => Chivox.SentRec != null, 60));
            // ChooseSentence returns the index of the recognised sentence in the candidate list,
            // and -1 is not an accepted result.
            Assert.Equal(new[] { "I like apples.", "The cat sees a dog." }.ToList().IndexOf(Chivox.SentRec), Chivox.ChooseSentence());
            Assert.NotEqual(-1, Chivox.ChooseSentence());
        }

        /// <summary>PDF 的字体与图片：README 的运行步骤放进 StreamingAssets/PDF 的那些（字体来自 Debian 的字体包）。</summary>
        private void CopyPdfAssets()
        {
            // The files are copied with overwrite set, so a folder filled by an earlier test in
            // the same run is reused.
            var dir = Path.Combine(Application.streamingAssetsPath, "PDF");
            Directory.CreateDirectory(dir);
            foreach (var f in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets", "PDF")))
                File.Copy(f, Path.Combine(dir, Path.GetFileName(f)), true);
            File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf", Path.Combine(dir, "calibri.ttf"), true);
            File.Copy("/usr/share/fonts/truetype/dejavu/DejaVuSans-Bold.ttf", Path.Combine(dir, "arial.ttf"), true);
            File.Copy("/usr/share/fonts/truetype/wqy/wqy-microhei.ttc", Path.Combine(dir, "MSYH.TTC"), true);
        }

        private static string PdfText(string pdf)
        {
            // pdftotext writes the text to standard output ("-"); the output is read in full
            // before WaitForExit so that a full pipe cannot hold up the child process.
            var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            var text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return text;
        }

        /// <summary>一个有声的 WAV：440 Hz 的正弦音，长 seconds 秒。</summary>
        private string Tone(float seconds) => Wav(Path.Combine(Root, "tone.wav"), seconds, 440);

        [Fact]
        public void AUnitRunsFromPrepareThroughAGameToTheReportAndTheUploadReachesTheServer()
        {
            // Each recording during the run is the four-second tone.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Tone(4));
            Director.TKAWordGames.Clear(); Director.TKAWordGames.Add("BasicWord");   // 游戏选择只留 BasicWord
            Director.TKASentenceGames.Clear();

            OpenUnit("TKA11");
            Assert.Equal("Prepare", SceneManager.GetActiveScene().name);
            Do("click CoreEngine/BeginGameBtn");
            Assert.Equal("BasicWord", SceneManager.GetActiveScene().name);

            // One next-word click is made for each of the four words, each waiting up to 300
            // frames for the button.
            foreach (var _ in Words)
            {
                Assert.True(FrameLoop.StepUntil(() => Player.Host.FindPath("CoreEngine/nextWordButton").activeInHierarchy, 300));
                Do("click CoreEngine/nextWordButton");
            }
            Assert.True(FrameLoop.StepUntil(() => Player.Host.FindPath("CoreEngine/nextButton").activeInHierarchy, 100));

            // 暂停：成绩面板给出这次的总分、练习数与用时，游戏停住；关掉面板继续
            Assert.True(FrameLoop.StepUntil(() => !CoreEngine.Get.voiceModule.isClick, 50));   // 回放完自己的录音
            Do("click Canvas/BG/GameTopBar(Clone)/pauseButton");
            // Pausing sets Time.timeScale to 0, and closing the panel sets it back to 1.
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(Data.runTaskData.runScore.ToString(), Player.Host.FindPath("Canvas/ScorePanel(Clone)/Image/ScoreText").GetComponent<UnityEngine.UI.InputField>().text);
            // The practice count shows the four words practised.
            Assert.Contains(">4</size><size=36> words ", TextAt("Canvas/ScorePanel(Clone)/Image/GameObject/PracticeCount/Text"));
            Do("click Canvas/ScorePanel(Clone)/Image/CloseButton");
            Assert.Equal(1f, Time.timeScale);
            Data.runData.singRecords.Add("Hello song", AudioClip.Create("sing", 16000, 1, 16000, false));   // 如跟唱页录下的一首
            Do("click CoreEngine/nextButton");
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
            FrameLoop.Step(2);

            // 跟唱的录音：一行带序号与歌名，点播放时显示停止键，放完收起
            Assert.Equal("5.", TextAt("CoreEngine/list/SingPrefab(Clone)/Info/Index"));
            Assert.Equal("Hello song", TextAt("CoreEngine/list/SingPrefab(Clone)/Info/Title"));
            Do("click CoreEngine/list/SingPrefab(Clone)/Play");
            Assert.True(Player.Host.FindPath("CoreEngine/list/SingPrefab(Clone)/Play/Stop").activeSelf);
            Assert.True(FrameLoop.StepUntil(() => !Player.Host.FindPath("CoreEngine/list/SingPrefab(Clone)/Play/Stop").activeSelf, 30));

            var items = UnityEngine.Object.FindObjectsOfType<GameResult_ItemCtrl>().Where(i => i.gameObject.activeInHierarchy).ToList();
            Assert.Equal(Words.OrderBy(w => w), items.Select(i => i.GetContent()).OrderBy(w => w));
            // The tone gives every word a score above 60, so all four count as mastered.
            Assert.All(items, i => Assert.True(i.GetScore() > 60));
            Assert.Equal("4/4", TextAt("CoreEngine/counts/words/wordCountText"));

            // 报告里重录一项：静音重录 cat，它的分数与掌握数随之更新
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
            var cat = items.Single(i => i.GetContent() == "cat");
            cat.recordButton.onClick.Invoke();
            Assert.True(Player.Host.FindPath("CoreEngine/recordPanelCtrl").activeInHierarchy);
            Do("click CoreEngine/recordPanelCtrl/StartRecord");
            // Silence gives cat a score of 0, and the mastered count drops to 3/4.
            Assert.True(FrameLoop.StepUntil(() => cat.GetScore() == 0, 100));
            Assert.Equal("3/4", TextAt("CoreEngine/counts/words/wordCountText"));
            Assert.NotSame(GameResultCtrl.Instance.starGroupCtrl, cat.starGroupCtrl);   // 每一项有自己的星星
            // Cat has no active star masks after the silent re-recording, while dog still has at
            // least one.
            Assert.DoesNotContain(cat.starGroupCtrl.starslist, star => star.Find("Mask").gameObject.activeSelf);
            Assert.Contains(items.Single(i => i.GetContent() == "dog").starGroupCtrl.starslist, star => star.Find("Mask").gameObject.activeSelf);

            // 报告存成 PDF（桌面上），读回其中的名字与分数
            CopyPdfAssets();
            Do("click CoreEngine/PrintObj");
            var pdf = Directory.GetFiles(Path.Combine(Root, "Desktop"), "Tom_*.pdf").Single();
            var text = PdfText(pdf);
            Assert.Contains("TKA B1 U1", text);
            Assert.All(Words, w => Assert.Contains(w, text));
            // The PDF reflects the re-recording of cat, so it reports 3/4.
            Assert.Contains("Words: 3/4", text);

            // 完成：音标分数没存上时一直重试，存上才回到 App
            Write("tks/v1/ipa_scores.json", "{\"errorinfo\":{\"errorid\":21}}");
            Do("click CoreEngine/FinishButton");
            FrameLoop.Step(30);
            Assert.Equal("GameResult", SceneManager.GetActiveScene().name);
            Write("tks/v1/ipa_scores.json", "{\"errorinfo\":{\"errorid\":1}}");
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "App", 100));
            Assert.Contains("TKA11", Posted("/tks/v1/practice_time"));
            var record = Posted("/tks/v1/tk_pc");
            Assert.Contains("TKA11", record);
            Assert.All(Words, w => Assert.Contains(w, record));
        }
    }
}
