// 课堂模式：example-data 里的一节课（A1 第 1 单元），在课堂页上选单元开课（课程卡检查通过后）（从头，或从保存的进度页接着上），
// 一页一页、一个游戏一个游戏地走，看金币、倒计时和上传到服务器替身的课堂进度。
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test gets the example download files in its data folder, plain success replies for the
    /// two upload paths and a logged-in app on the BookVideo page; StartClass then opens class A1_1
    /// on a chosen page.
    /// </summary>
    public class ClassTests : ServerHarness
    {
        /// <summary>
        /// Four levels up from the test assembly's folder lies the stub server's example data, so
        /// every test copies the same class files.
        /// </summary>
        private static readonly string ExampleDownload = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/server/example-data/download"));
        private const string Gold = "Canvas/ExplainTopBar(Clone)/goldText";

        public ClassTests()
        {
            Directory.CreateDirectory(Path.Combine(DataDir, "download"));
            // Overwrite is on, so copying into a folder that already holds these files does not
            // throw.
            foreach (var f in Directory.GetFiles(ExampleDownload))
                File.Copy(f, Path.Combine(DataDir, "download", Path.GetFileName(f)), true);
            // These replies only give the uploads a code 200; what the app posted is read back
            // with Posted.
            Write("tks/v1/update_interactive_classes.json", "{\"code\":200}");
            Write("tks/v1/tk_pc.json", "{\"code\":200}");
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
        }

        public override void Dispose()
        {
            // These statics outlive the test, so they go back to book mode, out of the class and
            // to no microphone file before the next test builds its own app.
            Director.inType = Director.InType.Book;
            ExplainManage.inExplain = false;
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", null);
            base.Dispose();
        }

        /// <summary>课程卡检查通过后，课堂页上下载书 A1 的单元，选 A1 第 1 单元：page 为空则从头开始（NoButton），
        /// 否则从服务器上保存的进度页 page 接着上（YesButton，已得的金币为 0）。</summary>
        private void StartClass(string page)
        {
            // The server reports one class A1_1 with starCount 0 and the given schedule, so the
            // gold total starts at 0; for example StartClass("2") writes "schedule":"2" and then
            // resumes on page 2.
            Write("tks/v1/interactive_classes/stu01.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"classes\":[{\"classID\":\"A1_1\",\"bookID\":\"A1\",\"unitID\":\"1\"," +
                "\"starMax\":10,\"starCount\":0,\"isEnd\":false,\"schedule\":\"" + page + "\",\"schedulePer\":0.3}]}}");
            CardsPassed("TKDICT");
            Do("click Canvas/AppMain/mainGroup/BottonBar/bookBtnRect/Button");
            Do("click Canvas/AppMain/mainGroup/BottonBar/classBtnRect/Button");
            // The unit bundles must be downloaded before a unit can be picked.
            Do("click Canvas/BookVideoPanel/A1/DownLoad/Down");
            Assert.True(FrameLoop.StepUntil(() => !Shown("Canvas/BookVideoPanel/A1/DownLoad"), 30));
            Do("click Canvas/BookVideoPanel/DownBar/Down/OkButton");
            Do("click Canvas/BookVideoPanel/A1");
            Do("click Canvas/BookVideoPanel/SelectUnitPanel/Types/A/1");
            Do("click Canvas/BookVideoPanel/SelectUnitPanel/ClearBlocker/" + (page == "" ? "NoButton" : "YesButton"));
            Assert.True(FrameLoop.StepUntil(() => ExplainManage.inExplain, 20));
            FrameLoop.Step(2);
        }

        private static string Scene => SceneManager.GetActiveScene().name;
        private static string Page => ExplainManage.explainItem.page;
        /// <summary>
        /// A path that finds nothing counts as hidden, because null == true is false.
        /// </summary>
        private static bool Shown(string path) => Player.Host.FindPath(path)?.activeInHierarchy == true;

        /// <summary>加金币后（AddGold 等 3 秒）到了下一页。</summary>
        private static void GoldThenPage(int gold, string page)
        {
            // Waits up to 150 steps for the page, then checks starCount, which holds the class's
            // whole gold so far rather than the last award; for example Matching gives 5 and the
            // memory cards then bring the total to 10.
            Assert.True(FrameLoop.StepUntil(() => Page == page, 150), "page " + page);
            Assert.Equal(gold, Data.interactiveClass.starCount);
        }

        [Fact]
        public void UnitChoiceOpensTheClassOnItsIntroWithTitleCountdownAndGoldThenQuitsWithItsProgressUploaded()
        {
            StartClass("");
            Assert.Equal("Explain", Scene);
            Assert.Equal("TL", Page);
            // The intro page shows the unit picture A1P01 and the title A1-1, with no gold yet.
            Assert.Equal("A1P01", Player.Host.FindPath("Canvas/TLPanel_Explain/image").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Assert.Equal("A1-1", TextAt("Canvas/ExplainTopBar(Clone)/titleText"));
            Assert.Equal("0", TextAt(Gold));
            FrameLoop.Step(20);
            Assert.Equal("09:58", TextAt("Canvas/ExplainTopBar(Clone)/timerText"));

            Do("click Canvas/TLPanel_Explain/NextButton");
            Assert.Equal("1", Page);
            Do("click Canvas/ExplainTopBar(Clone)/quitButton");
            Assert.True(FrameLoop.StepUntil(() => Scene == "App", 20));
            // Quitting on page 1 uploads the progress; each value is posted as a string, so isEnd
            // is "false" and schedule is the page reached, "1".
            var posted = Posted("/tks/v1/update_interactive_classes");
            Assert.Contains("\"isEnd\":\"false\"", posted);
            Assert.Contains("\"schedule\":\"1\"", posted);
            Assert.Contains("\"classID\":\"A1_1\"", posted);
            Assert.False(ExplainManage.inExplain);
        }

        [Fact]
        public void WhenTheCountdownRunsOutTheClassJumpsToItsLastPage()
        {
            StartClass("2");
            // A one-second class time makes the countdown run out within the steps below; the
            // class then jumps to its last page, 17, the ImageMatche game.
            ExplainManage.explainTime = 1f;

            Assert.True(FrameLoop.StepUntil(() => ExplainManage.isexplainEnd, 20));
            Assert.True(FrameLoop.StepUntil(() => Scene == "ImageMatche", 80));
            Assert.Equal("17", Page);
        }

        [Fact]
        public void WordGamePagesWithoutABranchBeforeNowLoadTheirGames()
        {
            StartClass("1");
            foreach (var (type, scene) in new[] { ("GAMEW4", "WhatsMissing3"), ("GAMEW5", "Fishing"), ("GAMEW10", "WhackAMole2") })
            {
                // Each word game page is appended with an empty P branch and NextExplain goes to
                // it by its page name; one step later its game scene is active.
                ExplainManage.explainDataObj.explainobjlist.Add(new ExplainItem { page = type, type = type, content = "apple|apple.png|apple.mp3", P = "" });
                ExplainManage.NextExplain(type);
                FrameLoop.Step();
                Assert.Equal(scene, Scene);
            }
        }

        [Fact]
        public void TheVideoPagePlaysItsVideoAndMovesOnWhenItEnds()
        {
            StartClass("1");

            Assert.True(Shown("Canvas/VideoPanel_Explain"));
            Assert.Equal("a1p01_hello", Player.Host.FindPath("Canvas/Video").GetComponent<UnityEngine.Video.VideoPlayer>().clip.name);
            FrameLoop.Step(5);
            var video = Player.Host.FindPath("Canvas/Video").GetComponent<UnityEngine.Video.VideoPlayer>();
            // Setting the slider to its middle and then dragging it seeks the video; it must keep
            // playing from between 1.5 and 1.7 seconds, and the page changes to 2 only when the
            // clip ends.
            Player.Host.FindPath("Canvas/Video/videoTimeSlider").GetComponent<UnityEngine.UI.Slider>().value = 0.5f;
            Do("drag Canvas/Video/videoTimeSlider Canvas/Video/videoTimeSlider");
            Assert.True(video.isPlaying);
            Assert.InRange(video.time, 1.5, 1.7);
            Assert.Equal("1", Page);
            Assert.True(FrameLoop.StepUntil(() => Page == "2", 20));
            Assert.True(Shown("Canvas/TopicPanel_Explain"));
        }

        [Fact]
        public void AChoiceLeadsToItsPageAndAGameChoiceGivesGoldOnlyForTheRightAnswer()
        {
            StartClass("2");
            Assert.Equal("What is this?", TextAt("Canvas/TopicPanel_Explain/topicOne/Text"));
            Assert.Equal("B.a bag", TextAt("Canvas/TopicPanel_Explain/optionsTwo/OptionB/B"));
            Assert.False(Shown("Canvas/TopicPanel_Explain/optionsTwo/OptionD"));
            // Each option leads to its own page: B goes to page 2, where this question already is,
            // and A to page 3.
            Do("click Canvas/TopicPanel_Explain/optionsTwo/OptionB");
            Assert.Equal("2", Page);
            Do("click Canvas/TopicPanel_Explain/optionsTwo/OptionA");
            Assert.Equal("3", Page);

            Assert.True(Shown("Canvas/TopicPanel_Explain/optionsThree"));
            // On page 3 the wrong option A gives no gold and the page is unchanged 40 steps later;
            // B gives 5 gold and page 4.
            Do("click Canvas/TopicPanel_Explain/optionsThree/OptionA");
            FrameLoop.Step(40);
            Assert.Equal("3", Page);
            Do("click Canvas/TopicPanel_Explain/optionsThree/OptionB");
            GoldThenPage(5, "4");
            Assert.Equal("5", TextAt(Gold));
        }

        [Fact]
        public void TheWordAndSentenceSpeakPagesRecordAfterTheirVideoScoreAndGiveTheStarsAsGold()
        {
            StartClass("4");
            Assert.Equal("apple", TextAt("Canvas/WordSpeakPanel_Explain/contentText"));
            // The record box stays hidden while the word's video plays; the stop button appears
            // once recording starts and the next button once the recording is scored.
            Assert.False(Shown("Canvas/WordSpeakPanel_Explain/RecordBox"));
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/WordSpeakPanel_Explain/RecordBox/recordArea/VoiceModule/StopPie/stopButton"), 40));
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/WordSpeakPanel_Explain/nextbutton"), 80));
            Assert.Equal("æ", TextAt("Canvas/WordSpeakPanel_Explain/RecordBox/recordArea/VoiceModule/ScorePanel/Viewport/content/ae/Label"));
            Do("click Canvas/WordSpeakPanel_Explain/nextbutton");
            // Without Speak the microphone input is silent, so the recording earns no stars and no
            // gold is added.
            GoldThenPage(0, "5");

            Assert.Equal("I like apples.", TextAt("Canvas/SentenceSpeakPanel_Explain/contentText"));
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/SentenceSpeakPanel_Explain/nextbutton"), 80));
            // The scored sentence is coloured by rich-text tags even though its score is 0.
            Assert.Contains("<color=", TextAt("Canvas/SentenceSpeakPanel_Explain/contentText"));
            Assert.Equal(0f, Data.runTaskData.ElementData("s1", ElementType.Sentence).score);
            Do("click Canvas/SentenceSpeakPanel_Explain/nextbutton");
            GoldThenPage(0, "6");
        }

        [Fact]
        public void TheSingAlongPageTeachesRecordsEachLineForAGoldAndReplaysTheSong()
        {
            StartClass("6");
            FrameLoop.Step(12);
            Do("click Canvas/SingAlongPanel_Explain/MainBar/StartButton");
            Do("click Canvas/SingAlongPanel_Explain/TeachBar/Teach/Play");
            // Each recorded line adds one gold, so the total goes to 1 and then 2 across the two
            // lines.
            foreach (var gold in new[] { 1, 2 })
            {
                Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/SingAlongPanel_Explain/RecordBar/RecordBtn/Ready"), 80));
                Do("click Canvas/SingAlongPanel_Explain/RecordBar/RecordBtn/Ready");
                Assert.True(FrameLoop.StepUntil(() => Data.interactiveClass.starCount == gold, 80));
            }
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/SingAlongPanel_Explain/FinishBar/Finish/Play"), 60));
            // The stored sing recording must hold 4 whole multiples of 41100 samples, that is from
            // 164400 to 205499 samples.
            Assert.Equal(4, Data.runData.singRecords["a1p01_song"].samples / 41100);
            Do("click Canvas/SingAlongPanel_Explain/FinishBar/Finish/Play");
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/SingAlongPanel_Explain/FinishBar/NextBtn"), 60));
            Do("click Canvas/SingAlongPanel_Explain/FinishBar/NextBtn");
            Assert.Equal("7", Page);
        }

        [Fact]
        public void TheCharacterPageShowsItsPictureAndFindTheLetterWaitsForEveryLetter()
        {
            StartClass("7");
            Assert.Equal("tom", Player.Host.FindPath("Canvas/TLPanel_Explain/image").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Do("click Canvas/TLPanel_Explain/NextButton");

            Assert.Equal("8", Page);
            // Three letters found are not enough: the next button appears only after the fourth
            // click, and the last letter found, link 5, is then coloured.
            Do("click Canvas/FindWordAlphabet_Explain/text 0.5 0");
            Do("click Canvas/FindWordAlphabet_Explain/text 1.5 0");
            Do("click Canvas/FindWordAlphabet_Explain/text 3.5 0");
            Assert.False(Shown("Canvas/FindWordAlphabet_Explain/nextButton"));
            Do("click Canvas/FindWordAlphabet_Explain/text 5.5 0");
            Assert.Contains("<link=\"5\"><color=#CC5520>a</color></link>", TextAt("Canvas/FindWordAlphabet_Explain/text"));
            Do("click Canvas/FindWordAlphabet_Explain/nextButton");
            FrameLoop.Step(2);
            Assert.Equal("Matching", Scene);
        }

        [Fact]
        public void MatchingAndMemoryCardsEachGiveFiveGold()
        {
            StartClass("9");
            Assert.Equal("Matching", Scene);
            FrameLoop.Step(15);
            // Icon and card names match; a drop on the wrong card leaves the icon in place, and
            // dropping each icon on its own card gives 5 gold and page 10.
            var icons = GameObject.Find("Canvas/BG/Icons").transform.Cast<Transform>().Select(t => t.name).ToList();
            Do("drag Canvas/BG/Icons/" + icons[0] + " Canvas/BG/Cards/" + icons[1]);
            Assert.True(Shown("Canvas/BG/Icons/" + icons[0]));
            foreach (var name in icons) Do("drag Canvas/BG/Icons/" + name + " Canvas/BG/Cards/" + name);
            GoldThenPage(5, "10");

            FrameLoop.Step(15);
            Assert.Equal("MemoryCardGame", Scene);
            Do("click Canvas/BG/Continue");
            var order = new System.Collections.Generic.List<string>();
            // For 50 steps, records each card the first time it shows the ChangeCard sprite;
            // clicking the three in that order brings the total to 10.
            for (int i = 0; i < 50; i++)
            {
                FrameLoop.Step();
                foreach (Transform card in GameObject.Find("Canvas/BG/Four").transform)
                    if (card.GetComponent<UnityEngine.UI.Image>().sprite?.name == "ChangeCard" && !order.Contains(card.name)) order.Add(card.name);
            }
            Assert.Equal(3, order.Count);
            foreach (var n in order) Do("click Canvas/BG/Four/" + n);
            GoldThenPage(10, "11");
        }

        [Fact]
        public void LetterBubblesAndTheConveyorEachGiveFiveGold()
        {
            StartClass("11");
            FrameLoop.Step(15);
            Assert.Equal("Bubble", Scene);
            for (int w = 0; w < 4; w++)
            {
                // The current word is the child with a Spelled part; its letters are children
                // named by each character and are clicked in order, then 42 steps pass before the
                // next of four words.
                var word = GameObject.Find("Canvas/BG").GetComponentsInChildren<Transform>().First(t => t.Find("Spelled") != null).name;
                foreach (var ch in word) Do("click Canvas/BG/" + ch);
                Assert.Equal(word, TextAt("Canvas/BG/" + word + "/Spelled"));
                FrameLoop.Step(42);
            }
            GoldThenPage(5, "12");

            FrameLoop.Step(15);
            Assert.Equal("Conve", Scene);
            Assert.Equal(new[] { "a", "b" }, new[] { TextAt("Canvas/BG/a"), TextAt("Canvas/BG/b") });
            // A card dropped on the wrong letter stays; the loop then drops each visible card on
            // the letter named by its first character, apple on a, until none is left, bringing
            // the total to 10.
            Do("drag Canvas/BG/CardP/apple Canvas/BG/b");
            Assert.True(Shown("Canvas/BG/CardP/apple"));
            while (GameObject.Find("Canvas/BG/CardP").transform.Cast<Transform>().FirstOrDefault(t => t.gameObject.activeSelf) is Transform card)
                Do("drag Canvas/BG/CardP/" + card.name + " Canvas/BG/" + card.name[0]);
            GoldThenPage(10, "13");
        }

        [Fact]
        public void WordSpellAndBasketballEachGiveFiveGold()
        {
            StartClass("13");
            Assert.Equal("WordSpell", Scene);
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/BG/Group/Letters/prefab2(Clone)"), 50));
            // The letter list is taken once; for each character of apple, the index of a visible
            // letter showing it picks that clone in the click path.
            var letters = GameObject.Find("Canvas/BG/Group/Letters").transform.Cast<Transform>().ToList();
            foreach (var ch in "apple")
            {
                var i = letters.FindIndex(t => t.gameObject.activeSelf && t.Find("Image").gameObject.activeSelf && t.Find("Image/Text").GetComponent<TMPro.TMP_Text>().text == ch.ToString());
                Do("click Canvas/BG/Group/Letters/prefab2(Clone)#" + i + "/Image");
            }
            Do("click CoreEngine/nextButton");
            GoldThenPage(5, "14");

            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/BG/Frames/apple"), 50));
            Assert.Equal("BasketballGame", Scene);
            // Pause stops game time by setting the time scale to 0, and continue restores it to 1.
            Do("click Canvas/ExplainTopBar(Clone)/pauseButton");
            FrameLoop.Step(3);
            Assert.Equal(0f, Time.timeScale);
            Do("click Canvas/ExplainTopBar(Clone)/continueButton");
            Assert.Equal(1f, Time.timeScale);
            for (int k = 0; k < 4; k++)
            {
                // Four clicks on the frame named by Chivox.SentText, 12 steps apart, end the game;
                // its exit gives 5 more gold, 10 in all.
                Do("click Canvas/BG/Frames/" + Chivox.SentText);
                FrameLoop.Step(12);
            }
            Assert.True(Shown("Canvas/BG/endImageObj"));
            Do("click Canvas/BG/endImageObj/ExitButton");
            GoldThenPage(10, "15");
        }

        [Fact]
        public void TheSentenceQuestionGivesGoldForTheRightPicture()
        {
            StartClass("15");
            FrameLoop.Step(70);
            Assert.Equal("SentenceQueandSwer", Scene);
            Assert.Equal("It is a bag.", TextAt("Canvas/BG/bg/Cloud/Hint"));
            // The bag picture matches the hint It is a bag. and gives 5 gold.
            Do("click Canvas/BG/bg/Cards/bag");
            GoldThenPage(5, "16");
        }

        [Fact]
        public void WordGamesSayEachWordThenPickItsPictureAndSayItAgainForGold()
        {
            // Speak must come before the class starts, so each word is said loudly and passes.
            Speak();
            StartClass("16");
            Assert.Equal("WordGAMES", Scene);
            Assert.True(FrameLoop.StepUntil(() => TextAt("CoreEngine/wordText") == "apple", 50));
            for (int i = 0; i < 6; i++)
            {
                var word = TextAt("CoreEngine/wordText");
                Do("click CoreEngine/StartButton");
                // Each StartButton click waits up to 100 steps for the next word or, after the
                // sixth, for the switch to WordGAMEL.
                Assert.True(FrameLoop.StepUntil(() => Scene == "WordGAMEL" || TextAt("CoreEngine/wordText") != word, 100), word);
            }
            Assert.Equal("WordGAMEL", Scene);
            FrameLoop.Step(35);
            var game = GameObject.Find("CoreEngine").GetComponent<WordGameLCtrl>();
            for (int i = 0; i < 6; i++)
            {
                // game.currentWord names the picture to pick; after recording, light1 returns for
                // the next word, or light3 ends the game after the sixth.
                Do("click CoreEngine/light1/" + game.currentWord);
                Assert.True(Shown("CoreEngine/light2"));
                Do("click CoreEngine/light2/RecordButton");
                Assert.True(FrameLoop.StepUntil(() => Shown("CoreEngine/light1") || Shown("CoreEngine/light3"), 100));
            }
            Assert.True(Shown("CoreEngine/light3"));
            // The gold is read from the game rather than fixed, and must equal the class total
            // once the exit is clicked.
            var gold = WordGameSLManager.StarCount;
            Assert.True(gold > 0);
            Do("click CoreEngine/light3/ExitButton");
            GoldThenPage(gold, "17");
        }

        [Fact]
        public void TheLastGameMatchesAndSaysEachPictureThenEndsTheClassAndUploadsItAsFinished()
        {
            Speak();
            StartClass("17");
            Assert.Equal("ImageMatche", Scene);
            foreach (var w in new[] { "apple", "ant", "bag", "bus", "cat", "cup" })
            {
                Do("click CoreEngine/Left/" + w + "_1");
                Do("click CoreEngine/Right/" + w + "_2");
                FrameLoop.Step(25);
                Assert.Equal(w, TextAt("CoreEngine/wordText"));
                Do("click CoreEngine/StartButton");
                // Each matched pair shows its word, and the loud recording must give it a score
                // above 0 before the next pair.
                Assert.True(FrameLoop.StepUntil(() => Data.runTaskData.ElementData(w, ElementType.Word).score > 0, 80), w);
                FrameLoop.Step(15);
            }
            Assert.True(Shown("CoreEngine/endImageObj"));
            var gold = int.Parse(TextAt("CoreEngine/starCountText"));
            Do("click CoreEngine/endImageObj/ExitButton");

            Assert.True(FrameLoop.StepUntil(() => Scene == "GameResult", 60));
            Assert.Equal(gold, Data.interactiveClass.starCount);
            // The end uploads the class as finished with the game's gold as starCount, and the
            // tk_pc post carries isEnd as "1".
            var posted = Posted("/tks/v1/update_interactive_classes");
            Assert.Contains("\"isEnd\":\"true\"", posted);
            Assert.Contains("\"starCount\":\"" + gold + "\"", posted);
            Assert.Contains("\"isEnd\":\"1\"", Posted("/tks/v1/tk_pc"));
        }

        [Fact]
        public void EachPictureSaidThreeTimesInSilenceMovesOnAndTheLastOneStillEndsTheGame()
        {
            StartClass("17");   // 麦克风静音：每个词读三次都不及格
            foreach (var w in new[] { "apple", "ant", "bag", "bus", "cat", "cup" })
            {
                Do("click CoreEngine/Left/" + w + "_1");
                Do("click CoreEngine/Right/" + w + "_2");
                FrameLoop.Step(25);
                // Three silent tries per word keep its score at 0, yet the game still moves on
                // and, after the last word, still ends and uploads.
                for (int k = 0; k < 3; k++)
                {
                    Do("click CoreEngine/StartButton");
                    FrameLoop.Step(60);
                }
                Assert.Equal(0f, Data.runTaskData.ElementData(w, ElementType.Word).score);
            }
            Assert.True(Shown("CoreEngine/endImageObj"));
            Do("click CoreEngine/endImageObj/ExitButton");
            Assert.True(FrameLoop.StepUntil(() => Scene == "GameResult", 60));
            Assert.Contains("\"isEnd\":\"true\"", Posted("/tks/v1/update_interactive_classes"));
        }

        /// <summary>麦克风录到的声音：响的正弦波（评分高）。</summary>
        private void Speak()
        {
            // The variable stays set for the rest of the test and is cleared in Dispose.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Wav(Path.Combine(Root, "loud.wav"), 10, 0.3 * 16000 / (2 * Math.PI), 30000));
        }

        [Fact]
        public void TheExamBoardsTranslationRequestReachesTheServerReplacement()
        {
            // The example translation reply is served from this test's data folder.
            Write("api/trans/vip/translate.json", File.ReadAllText(Path.Combine(ExampleDownload, "../api/trans/vip/translate.json")));
            // Exam data with one choice problem and no essays.
            Data.examConstanData = new ExamConstanData { units = new System.Collections.Generic.List<ProblemType> { new ProblemType {
                problems = new System.Collections.Generic.List<ChoiseProblem> { new ChoiseProblem { id = "1", question = "What is this?", A = "an apple", B = "a bag" } },
                essay = new System.Collections.Generic.List<Sentence>() } } };
            Exam.ExamNum = 0;
            var board = UnityEngine.Object.Instantiate(Resources.Load<ExplainBoard>(Constants.pathPrefabRes + "ExplainBoard"));
            board.transform.SetParent(GameObject.Find("Canvas").transform, false);
            FrameLoop.Step();

            board.Setup();
            Assert.True(FrameLoop.StepUntil(() => board.resultText.text != "", 20));
            // The board joins the translated question, numbered 1, with each translated option
            // followed by a full-width semicolon.
            Assert.Equal("1.这是什么？\n一个苹果；一个包；\n", board.resultText.text);
            var posted = Posted("/api/trans/vip/translate");
            // The request carries the English question, the source language en and a sign field.
            Assert.Contains("What is this?", posted);
            Assert.Contains("\"from\":\"en\"", posted);
            Assert.Contains("\"sign\":\"", posted);
        }
    }
}
