// 小游戏（钓鱼、少了什么 3、小火车、记忆、气球、棋盘、怪兽拼句、拖词成句）：教材页打开书 A1（课程卡检查通过后），Prepare 的开始按钮由 Director 开始游戏，玩到结束，看星星、分数与下一个场景。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using new_Engine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test opens book A1, narrows Director's game lists to one game, plays it through its
    /// wrong and right answers and checks scores, stars and the next scene.
    /// </summary>
    public class WordAndSentenceGamesTests : ServerHarness
    {
        /// <summary>
        /// The same six words fill the word audio bundle, the A1 image bundle, the master word list
        /// and the book's word list, so every element a game picks has audio, a picture and an IPA
        /// entry.
        /// </summary>
        private static readonly string[] Words = { "apple", "bag", "cat", "dog", "egg", "fish" };
        /// <summary>
        /// These are copies of Director's static lists, taken before any test changes them, so
        /// Dispose can put the originals back after Play rewrites the lists in place.
        /// </summary>
        private readonly List<List<string>> wordGameLists = Director.WordGameLists.ToList(), sentenceGameLists = Director.SentenceGameLists.ToList();

        public WordAndSentenceGamesTests()
        {
            Write("download/SSound_Version.json", "{\"version\":\"2\"}");
            Zip("download/SSound.zip", ("eval/", ""), ("eval/model.txt", "offline scoring model"));
            // The versions listed here name the three bundles zipped below. Each Zip call builds
            // an archive from (entry name, content) pairs.
            Write("download/VersionData.json", "{\"versions\":[{\"name\":\"word\",\"version\":\"3\"},{\"name\":\"book\",\"version\":\"3\"},{\"name\":\"school_a1_0\",\"version\":\"1\"}]}");
            Zip("download/word.ab", Words.Select(w => (w + ".mp3", "audio")).ToArray());
            Zip("download/school_a1_0.ab", Words.Select(w => (w + ".png", "image")).Concat(new[] { ("S1.mp3", "audio"), ("S2.mp3", "audio") }).ToArray());
            // SCHOOL_A1_0.json names all six words and the sentence ids S1 and S2. The sentences'
            // text is in MasterSentenceList and their audio in school_a1_0.ab.
            Zip("download/book.ab",
                ("CourseData.json", "{\"courses\":[{\"courseid\":\"SCHOOL\",\"coursename\":\"School English\",\"books\":[{\"version\":\"TK1\",\"grades\":[1]}]}],\"versionnames\":[{\"version\":\"TK1\",\"name\":\"TK English 1\"},{\"version\":\"A1\",\"name\":\"English A1\"}]}"),
                ("MasterWordList.json", "{\"wordlist\":[" + string.Join(",", Words.Select(w => "{\"word\":\"" + w + "\",\"IPA\":\"" + w + "\"}")) + "]}"),
                ("MasterSentenceList.json", "{\"sentenceslist\":[{\"id\":\"S1\",\"sentence\":\"I see a cat\"},{\"id\":\"S2\",\"sentence\":\"I have a bag\"}]}"),
                ("MasterDialogueList.json", "{}"), ("MasterPhonicsDataList.json", "{}"),
                ("SCHOOL_A1_0.json", "{\"book\":{\"words\":[\"" + string.Join("\",\"", Words) + "\"],\"sentences\":[\"S1\",\"S2\"]}}"));
            Load("App");
            LogIn();
            // Every test starts from the BookVideo page after login.
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
        }

        /// <summary>教材页打开书 A1，Prepare 的开始按钮：Director 的单词游戏组里只留这个游戏（times 组），句子组清空。
        /// before 在这次学习的数据建好后、游戏场景开始前运行。</summary>
        private void Play(string game, Action before = null, int times = 1)
        {
            OpenUnit("A1");
            // Enumerable.Repeat adds the same inner list object times times, so times: 2 makes the
            // game run twice in a row. The sentence list is cleared so that no sentence game
            // follows.
            Director.WordGameLists.Clear(); Director.WordGameLists.AddRange(Enumerable.Repeat(new List<string> { game }, times));
            Director.SentenceGameLists.Clear();
            if (before == null) Do("click CoreEngine/BeginGameBtn");
            else { Player.Host.FindPath("CoreEngine").GetComponent<PrepareCtrl>().OnRunGameClick(); before(); FrameLoop.Step(); }
            // The check depends on each game's scene name matching the id put in the list.
            Assert.Equal(game, SceneManager.GetActiveScene().name);
        }

        /// <summary>麦克风录到的声音：响的正弦波（评分高），或静音（0 分）。</summary>
        private void Speak(bool loud)
        {
            // A null variable means no wave file, which the scoring treats as silence.
            if (!loud) { Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null); return; }
            var path = Path.Combine(Root, "loud.wav");
            // The wave file is generated once under Root and reused when it already exists.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", File.Exists(path) ? path : Wav(path, 10, 0.3 * 16000 / (2 * Math.PI), 30000));
        }

        public override void Dispose()
        {
            // Dispose clears the microphone variable and restores both lists before base.Dispose,
            // so a later test cannot inherit this test's sound or game lists.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
            Director.WordGameLists.Clear(); Director.WordGameLists.AddRange(wordGameLists);
            Director.SentenceGameLists.Clear(); Director.SentenceGameLists.AddRange(sentenceGameLists);
            base.Dispose();
        }

        /// <summary>
        /// This gives the hierarchy path string that the Do "click" command expects.
        /// </summary>
        private static string PathOf(Component c) => Player.Host.Path(c.transform);

        /// <summary>游戏自己选的题目元素（GameModule.element）。</summary>
        private static ElementData ElementOf(GameModule game) => (ElementData)typeof(GameModule).GetField("element", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(game);

        /// <summary>点录音按钮，等评分回来（游戏的 Callback 跑完）。</summary>
        private void Record(bool loud, string button = "Canvas/VoiceModule/recordButton")
        {
            Speak(loud);
            Do("click " + button);
            // The wait has two phases: first until scoring starts, then until it ends. Waiting
            // only for !IsCalculating would pass at once, before the recording is scored.
            Assert.True(FrameLoop.StepUntil(() => CoreEngine.Get.voiceModule.IsCalculating, 100));
            Assert.True(FrameLoop.StepUntil(() => !CoreEngine.Get.voiceModule.IsCalculating, 200));
        }

        [Fact]
        public void FishingPicksTheFishWithTheWordThenRecordsItAndTheResultCountsAllFiveWords()
        {
            Play("Fishing");
            var game = UnityEngine.Object.FindObjectOfType<FishingGameCtrl>();
            for (int round = 0; round < 5; round++)
            {
                // elementIndex counts from 1, so round 0 waits for the first element, and at least
                // one fish must be shown.
                Assert.True(FrameLoop.StepUntil(() => game.elementIndex == round + 1 && game.fishesCtrl.fishCtrls[0].gameObject.activeSelf, 200));
                FrameLoop.Step(30);
                // The text handed to the scorer is the word the pupil must find.
                var target = Chivox.SentText;
                var fishes = game.fishesCtrl.fishCtrls.Where(f => f.gameObject.activeSelf).ToList();
                Do("click " + PathOf(fishes.First(f => f.wordText.text != target)));
                // A wrong pick leaves every fish still parented to fishesCtrl, so nothing was
                // hooked.
                Assert.True(game.fishesCtrl.fishCtrls.All(f => f.transform.parent == game.fishesCtrl.transform));
                Do("click " + PathOf(fishes.Single(f => f.wordText.text == target)));
                FrameLoop.Step(30);
                if (round == 0)
                {
                    // The silent first attempt shows try-again and adds no score.
                    Record(false);
                    Assert.True(game.recordPanelCtrl.tryAgainObj.activeSelf);
                    Assert.Equal(0, Data.runTaskData.runScore);
                }
                Record(true);
                Assert.Equal(round + 1, Data.runData.wordList.Count);
                // Each loud recording appends exactly the target word, in round order.
                Assert.Equal(target, Data.runData.wordList[round]);
            }
            Assert.True(FrameLoop.StepUntil(() => game.nextButton.activeInHierarchy, 100));
            // More than 100 points for five words means above 20 a word on average.
            Assert.True(Data.runTaskData.runScore > 5 * 20);
            Assert.True(Data.student._starCount > 0);
            Do("click " + PathOf(game.nextButton.transform));
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
            FrameLoop.Step();
            Assert.Equal("5/5", TextAt("CoreEngine/counts/words/wordCountText"));   // 最后一个词的分数也记下了
        }
        [Fact]
        public void WhatsMissing3HidesAPictureAndTheMissingWordIsSaid()
        {
            Play("WhatsMissing3");
            var game = UnityEngine.Object.FindObjectOfType<WhatsMissGameCtrl3>();
            for (int round = 0; round < 5; round++)
            {
                FrameLoop.Step(150);
                var missing = Chivox.SentText;
                // Images are named by word, and the missing word's image has its MaskImage active.
                Assert.Contains(game.imageGroupCtrl.imageList, t => t.name == missing && t.Find("MaskImage").gameObject.activeSelf);
                if (round == 0)
                {
                    Record(false);
                    Assert.True(game.recordPanelCtrl.tryAgainObj.activeSelf);
                    // A silent attempt adds nothing to the word list.
                    Assert.Empty(Data.runData.wordList);
                }
                Record(true);
                Assert.Equal(missing, Data.runData.wordList.Last());
            }
            Assert.Equal(5, Data.runData.wordList.Count);
            Assert.True(FrameLoop.StepUntil(() => game.nextButton.activeInHierarchy, 100));
            Assert.True(Data.student._starCount > 0);
            Do("click " + PathOf(game.nextButton.transform));
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
        }
        [Fact]
        public void SmallTrainMatchesPicturesToWagonsThenEachWordIsSaid()
        {
            Play("SmallTrain");
            var game = UnityEngine.Object.FindObjectOfType<STGameCtrl>();
            // isInitOver is static, so the image check is also needed to know this game's pictures
            // are shown.
            Assert.True(FrameLoop.StepUntil(() => STGameCtrl.isInitOver && game.stQuestionCtrl.imageList.All(i => i.gameObject.activeSelf), 200));
            var boxes = game.stAnswerCtrl.boxList;
            var buttons = game.stAnswerCtrl.buttonList;
            foreach (var image in game.stQuestionCtrl.imageList.ToList())
            {
                Do("click " + PathOf(image));
                // A wrong box is taken only if it does not match and has fewer than two children.
                // A wrong click must leave the picture where it was.
                var wrong = boxes.FindIndex(b => b.GetComponent<BoxUI>().word != image.name && b.childCount < 2);
                if (wrong >= 0)
                {
                    Do("click " + PathOf(buttons[wrong]));
                    Assert.NotEqual(boxes[wrong], image.parent);
                }
                var right = boxes.FindIndex(b => b.GetComponent<BoxUI>().word == image.name);
                // The box's index is reused for its button, so boxList and buttonList must line up
                // by position.
                Do("click " + PathOf(buttons[right]));
                Assert.Equal(boxes[right], image.parent);
            }
            // After matching, all record buttons must be enabled. The loop below records four of
            // them.
            Assert.True(game.recordButtons.All(b => b.GetComponent<UnityEngine.UI.Image>().enabled));
            for (int i = 0; i < 4; i++)
            {
                var button = PathOf(game.recordButtons[i]);
                if (i == 0)
                {
                    Record(false, button);
                    Assert.True(game.recordPanelCtrl.tryAgainObj.activeSelf);
                    // The 15-frame pauses let the record panel settle before the next click.
                    FrameLoop.Step(15);
                }
                Record(true, button);
                // recordCount grows only on a successful recording, reaching i + 1 after word i.
                Assert.Equal(i + 1, game.recordCount);
                Assert.Contains(game.recordButtons[i].name, Data.runData.wordList);
                FrameLoop.Step(15);
            }
            Assert.True(FrameLoop.StepUntil(() => game.nextButton.activeInHierarchy, 100));
            Assert.True(Data.runTaskData.runScore > 4 * 20);
            Do("click " + PathOf(game.nextButton.transform));
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
        }
        [Fact]
        public void MemoryShowsTwoPicturesThenTheyAreSaidAsASentence()
        {
            // The two runs reload MemoryGame, so the controller is looked up again in each run.
            Play("MemoryGame", times: 2);
            for (int run = 0; run < 2; run++)
            {
                var game = UnityEngine.Object.FindObjectOfType<MemoryGameCtrl>();
                Assert.True(FrameLoop.StepUntil(() => MemoryImageGroupCtrl.isEnableRecord, 200));
                // The chosen element must be one of the words in the sentence shown.
                Assert.Contains(ElementOf(game).id, game.sentence.Split(' '));
                var before = Data.runTaskData.runScore;
                Speak(run == 1);
                Do("click " + PathOf(game.recordButton.transform));
                Assert.True(FrameLoop.StepUntil(() => game.nextButton.activeInHierarchy, 200));
                // The silent first run adds 0. The loud second run adds exactly the element's
                // score.
                Assert.Equal(run == 0 ? 0 : ElementOf(game).score, Data.runTaskData.runScore - before);
                // The star count stays zero only after the silent run.
                Assert.Equal(run == 0, Data.student._starCount == 0);
                Do("click " + PathOf(game.nextButton.transform));
                // The wait ends when the controller found is no longer the old one, which happens
                // after a scene load.
                var ok = FrameLoop.StepUntil(() => !ReferenceEquals(UnityEngine.Object.FindObjectOfType<MemoryGameCtrl>(), game), 100);
                Assert.True(ok);
                // After the first run another MemoryGame starts. After the second run the result
                // scene follows.
                Assert.Equal(run == 0 ? "MemoryGame" : "GameResult", SceneManager.GetActiveScene().name);
            }
        }
        [Fact]
        public void BalloonsFloatWithWordsAndTheWordOfTheCardIsPopped()
        {
            // The hook adds three words to the session's word list, and the game must then float
            // exactly three balloons.
            Play("Balloon", () => Data.runData.wordList.AddRange(new[] { "bag", "cat", "dog" }));
            var game = UnityEngine.Object.FindObjectOfType<Balloon>();
            var word = ElementOf(game).id;
            Assert.True(FrameLoop.StepUntil(() => game.balloons.Count(b => b.gameObject.activeSelf) == 3, 50));
            var shown = game.balloons.Where(b => b.gameObject.activeSelf).ToList();
            Assert.Contains(shown, b => b.wordText.text == word);
            FrameLoop.Step(5);
            // Popping a wrong balloon pauses the game and opens the score panel showing 0.
            Do("click " + PathOf(shown.First(b => b.word != word)));
            Assert.True(FrameLoop.StepUntil(() => game.IsPaused, 50));
            var panel = UnityEngine.Object.FindObjectOfType<GameScorePanelCtrl>();
            Assert.Equal("0", panel.scoreInputField.text);
            // Closing the panel resumes the game.
            Do("click " + PathOf(panel.closeButton));
            Assert.False(game.IsPaused);
            Do("click " + PathOf(shown.Single(b => b.word == word)));
            // Popping the card's word pauses the game again with the panel open.
            Assert.True(FrameLoop.StepUntil(() => game.IsPaused && panel.gameObject.activeSelf, 50));
        }
        [Theory]
        [InlineData("Checterboard")]
        [InlineData("Checterboard2")]
        public void CheckerboardSpinsMovesTheCarAndTheSentenceIsSaid(string scene)
        {
            Play(scene);
            // The two scenes use different controllers, both treated as GameModule.
            var game = (GameModule)UnityEngine.Object.FindObjectOfType(scene == "Checterboard" ? typeof(ChecterboardGameCtrl) : typeof(ChecterboardGameCtrl1));
            var sentText = Player.Host.FindPath("CoreEngine/sentText").GetComponent<UnityEngine.UI.Text>();
            var panel = UnityEngine.Object.FindObjectOfType<RecordPanelCtrl>();
            // The game is ready once Director holds this controller as its current game.
            Assert.True(FrameLoop.StepUntil(() => Director.game == game, 100));
            for (int turn = 0; turn < 2; turn++)
            {
                Do("click CoreEngine/turntable");
                // The wait requires a sentence that is shown, handed to the scorer and not yet
                // scored, so each turn plays a new sentence.
                Assert.True(FrameLoop.StepUntil(() => sentText.text != "" && Chivox.SentText == sentText.text && !Data.runData.sentenceDict.ContainsKey(Chivox.SentenceID), 500));
                FrameLoop.Step(15);
                if (turn == 0)
                {
                    Record(false);
                    Assert.True(panel.tryAgainObj.activeSelf);
                }
                Record(true);
                Assert.True(Data.runData.sentenceDict.ContainsKey(Chivox.SentenceID));
                FrameLoop.Step(40);
            }
            // Two turns score two different sentences, which covers both S1 and S2 from the book.
            Assert.Equal(2, Data.runData.sentenceDict.Count);
            Assert.True(FrameLoop.StepUntil(() => game.nextButton.activeInHierarchy, 100));
            Assert.True(Data.runTaskData.runScore > 2 * 20);
            Do("click " + PathOf(game.nextButton.transform));
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
        }
        [Fact]
        public void MonsterSpellWordsAreClickedBackInOrderThenTheSentenceIsSaid()
        {
            Play("MakeSentence1");
            var game = UnityEngine.Object.FindObjectOfType<MSGameCtrl1>();
            var sentence = game.msGameSentenceCtrl;
            for (int turn = 0; turn < 2; turn++)
            {
                Assert.True(FrameLoop.StepUntil(() => sentence.GetComponentsInChildren<WordMoveCtrl>().Length > 0 && game.playButton.gameObject.activeSelf, 200));
                var words = sentence.GetComponentsInChildren<WordMoveCtrl>().Select(w => w.transform).ToList();
                // 怪兽跑过句子，撞散的词落到各个坑位上
                Assert.True(FrameLoop.StepUntil(() => words.All(w => w.parent.name == "WordsNode"), 100));
                FrameLoop.Step(15);
                Do("click " + PathOf(words[1]));
                // Clicking the second word first is refused, so the answer must be built in order.
                Assert.Empty(sentence.answerList);
                foreach (var w in words) Do("click " + PathOf(w));
                // Clicking in the original child order fills answerList with the words' names in
                // that order.
                Assert.Equal(words.Select(w => w.name), sentence.answerList);
                // A full answer hides the play button.
                Assert.False(game.playButton.gameObject.activeSelf);
                if (turn == 0)
                {
                    Record(false);
                    Assert.True(game.tryAgainObj.activeSelf);
                }
                Record(true);
                Assert.Equal(turn + 1, Data.runData.sentenceDict.Count);
            }
            Assert.True(FrameLoop.StepUntil(() => game.nextButton.activeInHierarchy, 100));
            Assert.True(Data.runTaskData.runScore > 2 * 20);
            Do("click " + PathOf(game.nextButton.transform));
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
        }
        [Fact]
        public void DragTheWordsIntoOrderFirstWrongThenRight()
        {
            Play("MSDrag");
            var game = UnityEngine.Object.FindObjectOfType<MSGameCtrl>();
            var box = UnityEngine.Object.FindObjectOfType<WordBoxUI>();
            FrameLoop.Step(5);
            for (int turn = 0; turn < 2; turn++)
            {
                var words = game.answerCtrl.wordList.Select(w => w.GetComponent<DragWordUI>()).ToList();
                // Turn 0 drags the sentence's words in reverse, which gives a wrong answer. Turn 1
                // uses the right order.
                var order = game.sentenceObjs[turn].sentence.Split(' ').ToList();
                if (turn == 0) order.Reverse();
                foreach (var w in order)
                {
                    // Unity 的 EventTrigger 在拖拽时调用的：开始拖、进入句框、放下、离开句框
                    var word = words.First(d => d.name == w + " " && d.transform.parent != box.transform.Find("Words"));
                    // The calls follow the order in which the EventTrigger fires them during a
                    // real drag.
                    word.BeginDrag();
                    word.Drag();
                    box.EnterBox();
                    word.EndDrag();
                    box.ExitBox();
                }
                Do("click CoreEngine/okButton");
                // The verdict is read from the last clip played: the wrong sound after turn 0 and
                // the correct sound after turn 1.
                Assert.Equal(turn == 0 ? "seWrong" : "seCorrect", AudioController.Instance.soundPlayer.clip.name);
                FrameLoop.Step(25);
            }
            Assert.True(FrameLoop.StepUntil(() => game.nextButton.activeInHierarchy, 100));
            Do("click " + PathOf(game.nextButton.transform));
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
        }
    }
}
