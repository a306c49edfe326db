// 一次学习（B1-B6）：单元预习 Prepare → 游戏 BasicWord（按单词录音评分）→ 成绩页 GameResult → 上传、PDF。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public class StudyRunTests : ServerHarness
    {
        private static readonly string[] Words = { "apple", "banana", "cat", "dog" };
        private readonly List<string> tkaWordGames = Director.TKAWordGames.ToList();
        private readonly List<string> tkaSentenceGames = Director.TKASentenceGames.ToList();

        public StudyRunTests()
        {
            Write("download/SSound_Version.json", "{\"version\":\"1\"}");
            Zip("download/SSound.zip", ("eval/", ""));
            Write("download/VersionData.json", "{\"versions\":[{\"name\":\"word\",\"version\":\"1\"},{\"name\":\"book\",\"version\":\"1\"}]}");
            Zip("download/word.ab", ("words.txt", "apple"));
            Zip("download/book.ab",
                ("CourseData.json", "{\"courses\":[{\"courseid\":\"SCHOOL\",\"coursename\":\"School English\",\"books\":[{\"version\":\"TKA\",\"grades\":[1]}]}],\"versionnames\":[{\"version\":\"TKA\",\"name\":\"TK English A\"}]}"),
                ("MasterWordList.json", "{\"wordlist\":[" + string.Join(",", Words.Select(w => "{\"word\":\"" + w + "\",\"IPA\":\"" + w + "\"}")) + "]}"),
                ("MasterSentenceList.json", "{\"sentenceslist\":[{\"id\":\"TKA11S01\",\"sentence\":\"I like apples.\"}]}"),
                ("MasterDialogueList.json", "{}"), ("MasterPhonicsDataList.json", "{}"),
                ("SCHOOL_TKA11_0.json", "{\"book\":{\"words\":[\"apple\",\"banana\",\"cat\",\"dog\"],\"sentences\":[\"TKA11S01\"],\"paragraphids\":[],\"dialogueids\":[]}}"));
            Zip("download/school_tka11_0.ab", ("apple.txt", "apple"));
            foreach (var answer in new[] { "practice_time", "ipa_scores", "ipa_record", "word_sentence" })
                Write("tks/v1/" + answer + ".json", "{\"errorinfo\":{\"errorid\":1}}");
            Write("tks/v1/tk_pc.json", "{\"code\":200,\"info\":\"success\"}");
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Path.Combine(Root, "Desktop"));
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
        }

        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
            Director.TKAWordGames.Clear(); Director.TKAWordGames.AddRange(tkaWordGames);
            Director.TKASentenceGames.Clear(); Director.TKASentenceGames.AddRange(tkaSentenceGames);
            base.Dispose();
        }

        /// <summary>单元列表上选一个单元，如 ExerPanel.onCourseButtonClicked 做的那样（单元包已下载）。</summary>
        private void OpenUnit(string bookId)
        {
            File.Copy(Path.Combine(DataDir, "download", "school_tka11_0.ab"), Path.Combine(Constants.SavePath, "school_tka11_0.ab"), true);
            Data.BookID = bookId;
            Data.StartStudyBook();
            Director.inType = Director.InType.Book;
            TKData_Sent.Get.BookData = new TKSendData(Director.inType);
            TKData_Sent.Get.BookData.Setdata("bookID", Data.BookID);
            new_Engine.AssetbundleManager.LoadWordBundle();
            new_Engine.AssetbundleManager.LoadBookBundle(Tools.ToLower("SCHOOL_" + bookId + "_0"));
            Tools.SelectBook(bookId);
            FrameLoop.Step();
        }

        /// <summary>一个有声的 WAV：440 Hz 的正弦音，长 seconds 秒。</summary>
        private string Tone(float seconds)
        {
            var path = Path.Combine(Root, "tone.wav");
            int rate = 16000, n = (int)(rate * seconds);
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray()); w.Write(16);
                w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(n * 2);
                for (int i = 0; i < n; i++) w.Write((short)(Math.Sin(2 * Math.PI * 440 * i / rate) * 20000));
            }
            return path;
        }

        [Fact]
        public void AUnitRunsFromPrepareThroughAGameToTheReportAndTheUploadReachesTheServer()
        {
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Tone(30));
            Director.TKAWordGames.Clear(); Director.TKAWordGames.Add("BasicWord");   // 游戏选择只留 BasicWord
            Director.TKASentenceGames.Clear();

            OpenUnit("TKA11");
            Assert.Equal("Prepare", SceneManager.GetActiveScene().name);
            Do("click CoreEngine/BeginGameBtn");
            Assert.Equal("BasicWord", SceneManager.GetActiveScene().name);

            foreach (var _ in Words)
            {
                Assert.True(FrameLoop.StepUntil(() => Player.Host.FindPath("CoreEngine/nextWordButton").activeInHierarchy, 300));
                Do("click CoreEngine/nextWordButton");
            }
            Assert.True(FrameLoop.StepUntil(() => Player.Host.FindPath("CoreEngine/next/nextButton").activeInHierarchy, 100));
            Do("click CoreEngine/next/nextButton");
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
            FrameLoop.Step(2);

            var items = UnityEngine.Object.FindObjectsOfType<GameResult_ItemCtrl>().Where(i => i.gameObject.activeInHierarchy).ToList();
            Assert.Equal(Words.OrderBy(w => w), items.Select(i => i.GetContent()).OrderBy(w => w));
            Assert.All(items, i => Assert.True(i.GetScore() > 60));
            Assert.Equal("4/4", TextAt("CoreEngine/counts/words/wordCountText"));

            Do("click CoreEngine/FinishButton");
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "App", 100));
            Assert.Contains("TKA11", Posted("/tks/v1/practice_time"));
            var record = Posted("/tks/v1/tk_pc");
            Assert.Contains("TKA11", record);
            Assert.All(Words, w => Assert.Contains(w, record));
        }
    }
}
