// 小游戏 G18-G24：登录、下载后选 TKA 的一个单元（TKA11），像 Prepare 那样由 Director 开始游戏，用户点按、录音（麦克风取 UNITY_MIC_WAV：响亮的录音得高分，静音 0 分）直到结束。
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public abstract class GameRunHarness : ServerHarness
    {
        protected const string Unit = "TKA11";
        protected static readonly string[] Words = { "apple", "banana", "cat", "dog", "egg" };

        protected GameRunHarness()
        {
            Write("download/SSound_Version.json", "{\"version\":\"2\"}");
            Zip("download/SSound.zip", ("eval/", ""), ("eval/model.txt", "offline scoring model"));
            Write("download/VersionData.json", "{\"versions\":[{\"name\":\"word\",\"version\":\"3\"},{\"name\":\"book\",\"version\":\"3\"}]}");
            var wordAudio = new List<(string, string)>();
            foreach (var w in Words) wordAudio.Add((w + ".mp3", "audio"));
            Zip("download/word.ab", wordAudio.ToArray());
            Zip("download/book.ab",
                ("CourseData.json", "{\"courses\":[{\"courseid\":\"SCHOOL\",\"coursename\":\"School English\",\"books\":[{\"version\":\"TKA\",\"grades\":[1]}]}],\"versionnames\":[{\"version\":\"TKA\",\"name\":\"TK English A\"}]}"),
                ("MasterWordList.json", "{\"wordlist\":[{\"word\":\"apple\",\"IPA\":\"ae p l\"},{\"word\":\"banana\",\"IPA\":\"b ax n aa n ax\"},{\"word\":\"cat\",\"IPA\":\"k ae t\"},{\"word\":\"dog\",\"IPA\":\"d oh g\"},{\"word\":\"egg\",\"IPA\":\"e g\"}]}"),
                ("MasterSentenceList.json", "{\"sentenceslist\":[{\"id\":\"TKA11S01\",\"sentence\":\"I like apples.\"},{\"id\":\"TKA11S02\",\"sentence\":\"The cat is big.\"}]}"),
                ("MasterDialogueList.json", "{\"dialoguelist\":[{\"id\":\"TKA11D0101\",\"speakers\":[\"Tom\",\"Amy\"],\"lines\":[{\"s\":0,\"line\":\"Hello, Amy.\"},{\"s\":1,\"line\":\"Hi, Tom.\"},{\"s\":0,\"line\":\"I like apples.\"}]}]}"),
                ("MasterPhonicsDataList.json", "{}"),
                ("SCHOOL_TKA11_0.json", "{\"book\":{\"words\":[\"apple\",\"banana\",\"cat\",\"dog\",\"egg\"],\"sentences\":[\"TKA11S01\",\"TKA11S02\"],\"dialogueids\":[\"TKA11D0101\"]}}"));
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
        }

        /// <summary>麦克风录到的声音：loud 为响亮的正弦音（读对），否则静音（没读）。</summary>
        protected void Speak(bool loud)
        {
            var path = Path.Combine(Root, loud ? "loud.wav" : "silence.wav");
            if (!File.Exists(path))
            {
                int rate = 16000, n = rate * 30;
                using (var w = new BinaryWriter(File.Create(path)))
                {
                    w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1);
                    w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16); w.Write("data".ToCharArray()); w.Write(n * 2);
                    for (int i = 0; i < n; i++) w.Write(loud ? (short)(Math.Sin(i * 2 * Math.PI * 220 / rate) * 20000) : (short)0);
                }
            }
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", path);
        }

        /// <summary>选好单元后的状态（教材页选书、下载书包、进 Prepare），然后像 Prepare 的开始按钮那样由 Director 开始这些游戏。</summary>
        protected void StartGames(params string[] games)
        {
            using (var zip = new System.IO.Compression.ZipArchive(File.Create(Path.Combine(Constants.SavePath, "school_tka11_0.ab")), System.IO.Compression.ZipArchiveMode.Create))
                foreach (var id in new[] { "TKA11S01", "TKA11S02", "TKA11D0101", "TKA11D0102", "TKA11D0103" })
                    using (var s = new StreamWriter(zip.CreateEntry(id + ".mp3").Open())) s.Write("audio");
            // 教材页上点这本书时 ExerPanel.onCourseButtonClicked 做的：开始学这本书，载入单词包与书包、单元数据，进 Prepare
            Data.BookID = Unit;
            Data.StartStudyBook();
            Director.inType = Director.InType.Book;
            TKData_Sent.Get.BookData = new TKSendData(Director.inType);
            new_Engine.AssetbundleManager.LoadWordBundle();
            new_Engine.AssetbundleManager.LoadBookBundle("school_tka11_0");
            Tools.SelectBook(Unit);
            Assert.True(FrameLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Prepare", 50));
            Director.runGames.Clear();
            Director.runGames.AddRange(games);
            Assert.True(Data.CreateRunData());
            Director.NextElement();
            FrameLoop.Step();
        }

        protected static T Game<T>() where T : Component => GameObject.Find(Constants.objGameController).GetComponent<T>();
    }

    public class BasicWordTests : GameRunHarness
    {
        [Fact]
        public void ReadAWordGivesStarsForEachOfFiveWordsAndGoesToTheResult()
        {
            Speak(true);   // 麦克风在录音开始前就定好：单数个词出声，双数个词静音
            StartGames("BasicWord");
            Assert.Equal("BasicWord", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            var game = Game<BasicWord>();
            for (int i = 0; i < 5; i++)
            {
                Assert.True(FrameLoop.StepUntil(() => game.nextWordButton.activeSelf, 300), "word " + i);
                Speak((i + 1) % 2 == 0);
                Do("click CoreEngine/nextWordButton");
            }
            Assert.Equal(5, game.scoreList.Count);
            Assert.True(game.scoreList[0] > 0);
            Assert.Equal(0, game.scoreList[1]);
            Assert.Equal(5, Data.runData.wordList.Count);
            Assert.Equal(game.scoreList[0] + game.scoreList[2] + game.scoreList[4], Data.runTaskData.runScore);
            Assert.Equal(15, Data.student._starCount);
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
            Assert.True(FrameLoop.StepUntil(() => game.sentText.text == "I like apples." || game.sentText.text == "The cat is big.", 100));
            var first = game.sentText.text;
            Speak(false);
            Do("click CoreEngine/recordButton");
            Assert.True(FrameLoop.StepUntil(() => game.stopButton.activeSelf, 100));
            Assert.True(FrameLoop.StepUntil(() => !game.stopButton.activeSelf, 200));
            // 静音 0 分：不给星，再放一遍原音、重录
            Assert.True(FrameLoop.StepUntil(() => game.stopButton.activeSelf, 200));
            Assert.Empty(game.scoreList);
            Speak(true);
            Assert.True(FrameLoop.StepUntil(() => game.nextSentenceButton.gameObject.activeSelf, 300));
            Assert.Equal(100, game.scoreList[0]);
            Assert.Contains("<color=#33ff33>", game.sentText.text);
            Do("click CoreEngine/nextSentenceButton");
            Assert.NotEqual(first, game.sentText.text);
            Do("click CoreEngine/recordButton");
            Assert.True(FrameLoop.StepUntil(() => game.nextSentenceButton.gameObject.activeSelf, 300));
            Do("click CoreEngine/nextSentenceButton");
            Assert.True(FrameLoop.StepUntil(() => game.nextButton.activeSelf, 100));
            Assert.Equal(2, Data.runData.sentenceDict.Count);
            Assert.Equal(200, Data.runTaskData.runScore);
            Do("click CoreEngine/nextButton");
            Assert.True(FrameLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameResult", 100));
        }
    }
}
