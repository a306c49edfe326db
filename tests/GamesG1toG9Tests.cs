// 小游戏 G1-G9：登录、加载一个单元（book.ab 里），如 Prepare 那样经 Director.StartRun 开始，按场景表载入游戏场景，玩到星星、分数和下一场景。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    public abstract class GameHarness : ServerHarness
    {
        static readonly string[] Words = { "apple", "banana", "orange", "tiger", "monkey", "rabbit" };
        static readonly string[] Ipas = { "ae p l", "b ax n aa n ax", "oh r ih n jh", "t ay g ax", "m ah ng k iy", "r ae b ih t" };
        readonly List<string> tkaWords = Director.TKAWordGames, tkaSentences = Director.TKASentenceGames;
        readonly List<List<string>> wordLists = Director.WordGameLists, sentenceLists = Director.SentenceGameLists;

        protected GameHarness()
        {
            Write("download/SSound_Version.json", "{\"version\":\"1\"}");
            Zip("download/SSound.zip", ("eval/", ""));
            Write("download/VersionData.json", "{\"versions\":[{\"name\":\"word\",\"version\":\"1\"},{\"name\":\"book\",\"version\":\"1\"}]}");
            Zip("download/word.ab", Words.Select(w => (w + ".mp3", w)).ToArray());
            var unit = "{\"book\":{\"words\":[" + string.Join(",", Words.Select(w => "\"" + w + "\"")) + "],\"sentences\":[\"S1\",\"S2\"],\"paragraphids\":[],\"dialogueids\":[]}}";
            Zip("download/book.ab",
                ("CourseData.json", "{\"courses\":[{\"courseid\":\"SCHOOL\",\"coursename\":\"School English\",\"books\":[{\"version\":\"TKA\",\"grades\":[1]}]}],\"versionnames\":[{\"version\":\"TKA\",\"name\":\"TK English\"}]}"),
                ("MasterWordList.json", "{\"wordlist\":[" + string.Join(",", Words.Select((w, i) => "{\"word\":\"" + w + "\",\"IPA\":\"" + Ipas[i] + "\"}")) + "]}"),
                ("MasterSentenceList.json", "{\"sentenceslist\":[{\"id\":\"S1\",\"sentence\":\"The monkey likes a banana.\"},{\"id\":\"S2\",\"sentence\":\"My rabbit eats an orange carrot.\"}]}"),
                ("MasterDialogueList.json", "{}"), ("MasterPhonicsDataList.json", "{}"),
                ("TKA11.json", unit), ("TK11.json", unit));
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Wav(Path.Combine(Root, "voice.wav")));
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
        }

        /// <summary>如课本页与单元页所做：选课本、载入单元；再如 Prepare 的开始按钮：Director.StartRun，游戏表只留这一个游戏。</summary>
        protected void StartGame(string book, string game)
        {
            Data.BookID = book;
            Data.StartStudyBook();
            Director.inType = Director.InType.Book;
            TKData_Sent.Get.BookData = new TKSendData(Director.inType);
            Data.LoadBookData(book);
            // 课本包（书页下载到课本文件夹的 tka11.ab 之类）：单词图片与句子音频
            var bundle = Path.Combine(Constants.SavePath, book.ToLower() + ".ab");
            using (var zip = new System.IO.Compression.ZipArchive(File.Create(bundle), System.IO.Compression.ZipArchiveMode.Create))
                foreach (var name in Words.Select(w => w + ".png").Concat(new[] { "S1.mp3", "S2.mp3" }))
                    using (var w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(name);
            new_Engine.AssetbundleManager.LoadBookBundle(book.ToLower());
            Director.isHaveDialogue = false;
            Director.TKAWordGames = new List<string> { game };
            Director.TKASentenceGames = new List<string>();
            Director.WordGameLists = new List<List<string>> { new List<string> { game } };
            Director.SentenceGameLists = new List<List<string>>();
            Director.StartRun();
            FrameLoop.Step();
            Assert.Equal(game, SceneManager.GetActiveScene().name);
        }

        protected static T Game<T>() where T : GameModule => GameObject.Find(Constants.objGameController).GetComponent<T>();

        /// <summary>说话：点录音键，等评分回来。</summary>
        protected static void Speak(Func<bool> done)
        {
            Do("click CoreEngine/voiceModule/recordButton");
            Assert.True(FrameLoop.StepUntil(done, 200));
        }

        /// <summary>游戏结束：下一步按钮出现，点它进入成绩页。</summary>
        protected void Finish(string nextButton, float scoreAtLeast)
        {
            Assert.True(FrameLoop.StepUntil(() => Player.Host.FindPath(nextButton)?.activeInHierarchy == true, 200));
            Assert.True(Data.runTaskData.runScore >= scoreAtLeast);
            Assert.True(Data.student._starCount > 0);
            Do("click " + nextButton);
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
        }

        /// <summary>一段 3 秒的 16 位 PCM 单声道正弦音：麦克风替身从它录音，评分不为 0。</summary>
        static string Wav(string path)
        {
            int rate = 16000, n = rate * 3;
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write("RIFF".ToCharArray()); w.Write(36 + n * 2); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(n * 2);
                for (int i = 0; i < n; i++) w.Write((short)(12000 * Math.Sin(2 * Math.PI * 220 * i / rate)));
            }
            return path;
        }

        public override void Dispose()
        {
            Director.TKAWordGames = tkaWords; Director.TKASentenceGames = tkaSentences;
            Director.WordGameLists = wordLists; Director.SentenceGameLists = sentenceLists;
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
            base.Dispose();
        }
    }

    public class WordPicSelectTests : GameHarness
    {
        [Fact]
        public void PickingPicturesThenSayingEachWordEndsInStarsAndTheResultScene()
        {
            StartGame("TKA11", "WordPicSelect");
            var game = Game<WordPicSelectGameCtrl>();
            Assert.True(FrameLoop.StepUntil(() => game.contentText.text.Length > 0, 100));
            for (int round = 0; round < 5; round++)
            {
                var word = game.contentText.text;
                var wrong = game.itemImageList.First(i => i.gameObject.activeInHierarchy && i.GetContent() != word && i.GetContent() != null);
                Do("click " + Player.Host.Path(wrong.button.transform));
                Assert.True(wrong.wrongObj.activeSelf);
                var right = game.itemImageList.First(i => i.GetContent() == word);
                Do("click " + Player.Host.Path(right.button.transform));
                Assert.True(right.correctObj.activeSelf);
                Speak(() => Data.runData.wordList.Count == round + 1);
                Assert.True(game.starGroupCtr.gameObject.activeSelf);
                if (round < 4) Assert.True(FrameLoop.StepUntil(() => game.contentText.text != word, 100));
            }
            Assert.Equal(5, Data.runData.wordList.Count);
            Finish("CoreEngine/NextPanel/nextButton", 100);
        }
    }
}
