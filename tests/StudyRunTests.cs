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
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Directory.CreateDirectory(Path.Combine(Root, "Desktop")).FullName);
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

        [Fact]
        public void PrepareScoresARecordingFromAVoicedWavAndFromSilence()
        {
            OpenUnit("TKA11");
            var items = UnityEngine.Object.FindObjectsOfType<PrepareItemCtrl>().Where(i => i.gameObject.activeInHierarchy && i.name.StartsWith("TkAWordImagePrefab")).ToList();
            Assert.Equal(Words, items.Select(i => i.GetContent()));

            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Tone(5));
            items[0].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(FrameLoop.StepUntil(() => items[0].isLearned, 100));
            var voiced = items[0].scoreImage.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text;
            Assert.Matches("<color=green>(8[6-9]|9[0-9]|100)</color>", voiced);
            Assert.Equal(items[0].smileSprite, items[0].icon.sprite);
            Assert.Contains("apple", Posted("/tks/v1/word_sentence"));

            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);   // 静音
            items[1].GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(FrameLoop.StepUntil(() => items[1].isLearned, 100));
            Assert.Equal("<color=red>0</color>", items[1].scoreImage.transform.Find("Text").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(items[1].crySprite, items[1].icon.sprite);
        }

        /// <summary>PDF 的字体与图片：README 的运行步骤放进 StreamingAssets/PDF 的那些（字体来自 Debian 的字体包）。</summary>
        private void CopyPdfAssets()
        {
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
            var p = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true });
            var text = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return text;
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
            Assert.True(FrameLoop.StepUntil(() => Player.Host.FindPath("CoreEngine/nextButton").activeInHierarchy, 100));
            Do("click CoreEngine/nextButton");
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
            FrameLoop.Step(2);

            var items = UnityEngine.Object.FindObjectsOfType<GameResult_ItemCtrl>().Where(i => i.gameObject.activeInHierarchy).ToList();
            Assert.Equal(Words.OrderBy(w => w), items.Select(i => i.GetContent()).OrderBy(w => w));
            Assert.All(items, i => Assert.True(i.GetScore() > 60));
            Assert.Equal("4/4", TextAt("CoreEngine/counts/words/wordCountText"));

            // 报告存成 PDF（桌面上），读回其中的名字与分数
            CopyPdfAssets();
            Do("click CoreEngine/PrintObj");
            var pdf = Directory.GetFiles(Path.Combine(Root, "Desktop"), "Tom_*.pdf").Single();
            var text = PdfText(pdf);
            Assert.Contains("TKA B1 U1", text);
            Assert.All(Words, w => Assert.Contains(w, text));
            Assert.Contains("Words: 4/4", text);

            Do("click CoreEngine/FinishButton");
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "App", 100));
            Assert.Contains("TKA11", Posted("/tks/v1/practice_time"));
            var record = Posted("/tks/v1/tk_pc");
            Assert.Contains("TKA11", record);
            Assert.All(Words, w => Assert.Contains(w, record));
        }
    }
}
