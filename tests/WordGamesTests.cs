// 小游戏（看图选词、找图、单词记忆配对、打地鼠、转盘、瓢虫、少了什么 1 与 2、TKA 补全句子与找错词）：登录，教材页打开一个单元（课程卡检查通过后），Prepare 的开始按钮经 Director.StartRun 载入游戏场景，玩到星星、分数和下一场景。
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
    /// Builds the shared setup for the word and sentence game tests. The constructor writes version
    /// files and zip bundles under download/, points UNITY_MIC_WAV at a generated sine WAV, loads
    /// App, logs in and waits for the BookVideo page. The bundles hold a six-word list with IPA,
    /// two sentences and one unit that both TKA11 and A1 use. Each test calls StartGame, drives its
    /// game through Do, Click and Speak, and ends with Finish. Director's game lists are static, so
    /// the fields capture them when the instance is created and Dispose writes them back.
    /// </summary>
    public abstract class GameHarness : ServerHarness
    {
        /// <summary>
        /// Words and Ipas are paired by index, because the MasterWordList entry for Words[i] takes
        /// Ipas[i]; both arrays must keep the same length and order.
        /// </summary>
        static readonly string[] Words = { "apple", "banana", "orange", "tiger", "monkey", "rabbit" };
        static readonly string[] Ipas = { "ae p l", "b ax n aa n ax", "oh r ih n jh", "t ay g ax", "m ah ng k iy", "r ae b ih t" };
        /// <summary>
        /// Captured before any StartGame replaces the static Director lists, so Dispose can put the
        /// originals back for later tests.
        /// </summary>
        readonly List<string> tkaWords = Director.TKAWordGames, tkaSentences = Director.TKASentenceGames;
        readonly List<List<string>> wordLists = Director.WordGameLists, sentenceLists = Director.SentenceGameLists;

        protected GameHarness()
        {
            Write("download/SSound_Version.json", "{\"version\":\"1\"}");
            Zip("download/SSound.zip", ("eval/", ""));
            // The version list names word, book, school_tka11_0 and school_a1_0, each at version
            // 1, and each of these names gets a matching .ab zip in this constructor.
            Write("download/VersionData.json", "{\"versions\":[{\"name\":\"word\",\"version\":\"1\"},{\"name\":\"book\",\"version\":\"1\"},{\"name\":\"school_tka11_0\",\"version\":\"1\"},{\"name\":\"school_a1_0\",\"version\":\"1\"}]}");
            // word.ab holds one entry per word, named after the word plus .mp3, whose content is
            // the word text itself; for example apple.mp3 contains apple.
            Zip("download/word.ab", Words.Select(w => (w + ".mp3", w)).ToArray());
            // Both unit files receive this same JSON, so the TKA11 and A1 units offer the same six
            // words and the sentence ids S1 and S2, which MasterSentenceList maps to full
            // sentences.
            var unit = "{\"book\":{\"words\":[" + string.Join(",", Words.Select(w => "\"" + w + "\"")) + "],\"sentences\":[\"S1\",\"S2\"],\"paragraphids\":[],\"dialogueids\":[]}}";
            Zip("download/book.ab",
                ("CourseData.json", "{\"courses\":[{\"courseid\":\"SCHOOL\",\"coursename\":\"School English\",\"books\":[{\"version\":\"TKA\",\"grades\":[1]}]}],\"versionnames\":[{\"version\":\"TKA\",\"name\":\"TK English\"},{\"version\":\"A1\",\"name\":\"English A1\"}]}"),
                ("MasterWordList.json", "{\"wordlist\":[" + string.Join(",", Words.Select((w, i) => "{\"word\":\"" + w + "\",\"IPA\":\"" + Ipas[i] + "\"}")) + "]}"),
                ("MasterSentenceList.json", "{\"sentenceslist\":[{\"id\":\"S1\",\"sentence\":\"The monkey likes a banana.\"},{\"id\":\"S2\",\"sentence\":\"My rabbit eats an orange carrot.\"}]}"),
                ("MasterDialogueList.json", "{}"), ("MasterPhonicsDataList.json", "{}"),
                ("SCHOOL_TKA11_0.json", unit), ("SCHOOL_A1_0.json", unit));
            // 单元包（教材页的单元块下载到保存文件夹）：单词图片与句子音频
            foreach (var bundle in new[] { "school_tka11_0", "school_a1_0" })
                Zip("download/" + bundle + ".ab", Words.Select(w => w + ".png").Concat(new[] { "S1.mp3", "S2.mp3" }).Select(n => (n, n)).ToArray());
            // Set before App loads so the first recording already reads the WAV; Silent(false)
            // later sets the voice.wav path directly instead of writing the file again.
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", Wav(Path.Combine(Root, "voice.wav")));
            Load("App");
            LogIn();
            // The constructor fails if login does not reach BookVideo within 50 frames, so every
            // test starts on the textbook page.
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.BookVideo, 50));
        }

        /// <summary>教材页打开单元（TKA11，或不是 TKA 的 A1），Prepare 的开始按钮：Director.StartRun，游戏表只留这一个游戏。</summary>
        protected void StartGame(string book, string game)
        {
            // The unit is opened first, and the game lists are replaced after it, before the begin
            // button is clicked.
            OpenUnit(book);
            // Both word lists are narrowed to the single game and both sentence lists are emptied,
            // so whichever list the run reads, the only scene it can load is game; the scene-name
            // assertion relies on this.
            Director.TKAWordGames = new List<string> { game };
            Director.TKASentenceGames = new List<string>();
            Director.WordGameLists = new List<List<string>> { new List<string> { game } };
            Director.SentenceGameLists = new List<List<string>>();
            Do("click CoreEngine/BeginGameBtn");
            // No frames are stepped between the click and this check, so the scene must already be
            // active when Do returns.
            Assert.Equal(game, SceneManager.GetActiveScene().name);
        }

        /// <summary>点一个对象，如播放器的 click（同名的对象多时按对象点）。</summary>
        protected static void Click(Component c)
        {
            // ExecuteHierarchy sends the click to the component's GameObject and then up its
            // parents until one handles pointer clicks, with pointerPress set to the object
            // itself.
            UnityEngine.EventSystems.ExecuteEvents.ExecuteHierarchy(c.gameObject, new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { pointerPress = c.gameObject },
                UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
            // One frame is stepped so the handler's effects are visible to the caller.
            FrameLoop.Step();
        }

        /// <summary>
        /// Looks the controller object up again on each call, so it reads the currently loaded game
        /// scene; if no object has that name, the GetComponent call throws.
        /// </summary>
        protected static T Game<T>() where T : GameModule => GameObject.Find(Constants.objGameController).GetComponent<T>();

        /// <summary>说话：点录音键，等评分回来。</summary>
        protected static void Speak(Func<bool> done)
        {
            Do("click CoreEngine/voiceModule/recordButton");
            // The done predicate decides when scoring is over; up to 200 frames are stepped, and
            // the test fails if done never becomes true.
            Assert.True(FrameLoop.StepUntil(done, 200));
        }

        /// <summary>游戏结束：下一步按钮出现，点它进入成绩页。</summary>
        protected void Finish(string nextButton, float scoreAtLeast)
        {
            // The ?. keeps the wait from throwing while the path does not yet resolve to an
            // object.
            Assert.True(FrameLoop.StepUntil(() => Player.Host.FindPath(nextButton)?.activeInHierarchy == true, 200));
            // Every caller passes 100, so each game test requires a run score of at least 100 as
            // well as at least one star.
            Assert.True(Data.runTaskData.runScore >= scoreAtLeast);
            Assert.True(Data.student._starCount > 0);
            Do("click " + nextButton);
            Assert.True(FrameLoop.StepUntil(() => SceneManager.GetActiveScene().name == "GameResult", 100));
        }

        /// <summary>麦克风录到静音（评分 0）或说话的声音。</summary>
        protected void Silent(bool silent) =>
            Environment.SetEnvironmentVariable("UNITY_MIC_WAV", silent ? null : Path.Combine(Root, "voice.wav"));

        /// <summary>一段 3 秒的正弦音：麦克风替身从它录音，评分不为 0。</summary>
        static string Wav(string path) => Wav(path, 3, amplitude: 12000);

        /// <summary>
        /// Restores the four static Director lists and clears UNITY_MIC_WAV before base cleanup, so
        /// neither a single-game list nor a microphone setting carries into the next test.
        /// </summary>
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
            // The prompt must be filled before it is read as the round's word.
            Assert.True(FrameLoop.StepUntil(() => game.contentText.text.Length > 0, 100));
            for (int round = 0; round < 5; round++)
            {
                var word = game.contentText.text;
                // A visible item whose content is neither the prompt nor null is picked, so the
                // first click is a certain miss and its wrong mark is expected.
                var wrong = game.itemImageList.First(i => i.gameObject.activeInHierarchy && i.GetContent() != word && i.GetContent() != null);
                Do("click " + Player.Host.Path(wrong.button.transform));
                Assert.True(wrong.wrongObj.activeSelf);
                // The matching item is looked up without the visibility filter; the first match
                // wins.
                var right = game.itemImageList.First(i => i.GetContent() == word);
                Do("click " + Player.Host.Path(right.button.transform));
                Assert.True(right.correctObj.activeSelf);
                // A round counts as scored once wordList grows to round + 1; for example round 2
                // waits for three entries.
                Speak(() => Data.runData.wordList.Count == round + 1);
                Assert.True(game.starGroupCtr.gameObject.activeSelf);
                // After the last round (round 4) no new prompt comes, so the wait for a changed
                // word is skipped.
                if (round < 4) Assert.True(FrameLoop.StepUntil(() => game.contentText.text != word, 100));
            }
            Assert.Equal(5, Data.runData.wordList.Count);
            Finish("CoreEngine/NextPanel/nextButton", 100);
        }
    }

    public class FindImageTests : GameHarness
    {
        [Fact]
        public void FindingTheThreePicturesOfEachWordThenSayingItEndsInStars()
        {
            StartGame("TKA11", "FindImage");
            var game = Game<FindImageGameCtrl>();
            // word starts empty, so the first wait accepts any prompt, and later rounds wait for a
            // prompt different from the previous one.
            var word = "";
            for (int round = 0; round < 5; round++)
            {
                Assert.True(FrameLoop.StepUntil(() => game.otherObjs.activeSelf && game.wordText.text != word, 100));
                word = game.wordText.text;
                // The template named imageItemPrefab is left out; the items are named after their
                // word, which is how targets are told from other pictures.
                var items = game.imageGroupCtrl.GetComponentsInChildren<FindImageGame_ImageItemCtrl>().Where(i => i.name != "imageItemPrefab").ToList();
                Assert.Equal(12, items.Count);
                // A wrong picture is clicked, and 30 frames later the progress fill must still be
                // 0.
                Click(items.First(i => i.name != word));
                FrameLoop.Step(30);
                Assert.Equal(0f, game.scheduleCtrl.scheduleImage.fillAmount);
                // ToList takes the matches before any click; each right click must hide that
                // item's word image within 50 frames, and once all of them are found the fill is
                // exactly 1.
                foreach (var right in items.Where(i => i.name == word).ToList())
                {
                    Click(right);
                    Assert.True(FrameLoop.StepUntil(() => !right.wordImage.gameObject.activeSelf, 50));
                }
                Assert.Equal(1f, game.scheduleCtrl.scheduleImage.fillAmount);
                Speak(() => Data.runData.wordList.Count == round + 1);
                Assert.True(game.starGroupCtrl.gameObject.activeSelf);
            }
            Finish("CoreEngine/NextPanel/nextButton", 100);
        }
    }

    public class WordMemoryTests : GameHarness
    {
        [Fact]
        public void MatchingEachPictureWithItsWordThenSayingItEndsInStars()
        {
            StartGame("TKA11", "WordMemory");
            // The card array is read once, and the same instances are checked for words and masks
            // in every round.
            var cards = Game<WordMemoryGameCtrl>().itemGroupCtrl.GetComponentsInChildren<WordMemoryItemImageCtrl>();
            // The cards are ready when every card has a word and its mask is showing.
            Assert.True(FrameLoop.StepUntil(() => cards.All(c => c.GetWord() != null && c.maskImage.gameObject.activeSelf), 100));
            var words = cards.Select(c => c.GetWord()).Distinct().ToList();
            // Five distinct words means one round per word, each expected on two cards, pair[0]
            // and pair[1].
            Assert.Equal(5, words.Count);
            for (int i = 0; i < 5; i++)
            {
                var pair = cards.Where(c => c.GetWord() == words[i]).ToList();
                if (i < 4)
                {
                    // other is a card still marked isClick that carries a different word; opening
                    // it after pair[0] shows its face at once, then both masks must close again
                    // within 50 frames.
                    var other = cards.First(c => c.isClick && c.GetWord() != words[i]);
                    Do("click " + Player.Host.Path(pair[0].maskImage));
                    Do("click " + Player.Host.Path(other.maskImage));
                    Assert.False(other.maskImage.gameObject.activeSelf);
                    Assert.True(FrameLoop.StepUntil(() => pair[0].maskImage.gameObject.activeSelf && other.maskImage.gameObject.activeSelf, 50));
                }
                Do("click " + Player.Host.Path(pair[0].maskImage));
                Do("click " + Player.Host.Path(pair[1].maskImage));
                // The match counts as made when pair[1] is no longer clickable; one more frame is
                // stepped before SentText is expected to be the matched word.
                Assert.True(FrameLoop.StepUntil(() => !pair[1].isClick, 50));
                FrameLoop.Step();
                Assert.Equal(words[i], Chivox.SentText);
                Speak(() => Data.runData.wordList.Count == i + 1);
                // wordList follows round order, so entry i is words[i].
                Assert.Equal(words[i], Data.runData.wordList[i]);
            }
            Finish("CoreEngine/NextPanel/nextButton", 100);
        }
    }

    public class WhackAMoleTests : GameHarness
    {
        [Fact]
        public void HittingTheMoleOfTheWordThenSayingItEndsInStarsAndAMissRepeatsTheWord()
        {
            StartGame("A1", "WhackAMole");
            var game = Game<WhackAMole>();
            // Only the first five moles are watched, and all five must become active in each
            // round.
            var shown = game.moles.Take(5).ToList();
            for (int i = 0; i < 5; i++)
            {
                // A round is ready when all five moles are active with a word, and one of them
                // holds the current SentText without its correct image.
                Assert.True(FrameLoop.StepUntil(() => shown.All(m => m.gameObject.activeSelf && m.myWord != null) && shown.Any(m => m.myWord == Chivox.SentText && !m.correctImage.activeSelf), 100));
                FrameLoop.Step(5);
                var word = Chivox.SentText;
                // In round 0 a wrong mole is hit: its error image shows, all five moles hide, then
                // come back with no correct image and the same SentText, so the word repeats.
                if (i == 0)
                {
                    var miss = shown.First(m => m.myWord != word);
                    Do("click " + Player.Host.Path(miss.transform));
                    Assert.True(miss.errorImage.activeSelf);
                    Assert.True(FrameLoop.StepUntil(() => shown.All(m => !m.gameObject.activeSelf), 100));
                    Assert.True(FrameLoop.StepUntil(() => shown.All(m => m.gameObject.activeSelf) && !shown.Any(m => m.correctImage.activeSelf), 100));
                    FrameLoop.Step(5);
                    Assert.Equal(word, Chivox.SentText);
                }
                Do("click " + Player.Host.Path(shown.First(m => m.myWord == word).transform));
                FrameLoop.Step(12);
                Speak(() => Data.runData.wordList.Count == i + 1);
                Assert.True(game.starGroupCtrl.gameObject.activeSelf);
                // The moles must hide again before the next round's wait can pass.
                Assert.True(FrameLoop.StepUntil(() => shown.All(m => !m.gameObject.activeSelf), 100));
            }
            Finish("CoreEngine/NextPanel/nextButton", 100);
        }
    }

    public class TurntableTests : GameHarness
    {
        [Fact]
        public void SpinningToAWordAndSayingItEndsInStarsAndSilenceAsksToTryAgain()
        {
            StartGame("A1", "Turntable2");
            var game = Game<TurntableGameCtrl>();
            // Six wheel items must be active before the first spin.
            Assert.True(FrameLoop.StepUntil(() => game.itemTransforms.Count(t => t.gameObject.activeSelf) == 6, 100));
            for (int i = 0; i < 5; i++)
            {
                Do("click CoreEngine/turntable");
                // randArray[i] is the index of the element the i-th spin lands on, and that
                // element's id must appear in recordText.
                Assert.True(FrameLoop.StepUntil(() => game.recordText.text == game.elementDatas[game.randArray[i]].id, 100));
                // In round 0 silence is recorded first: tryAgainObj must show and wordList must
                // stay empty, then the voice file is restored and the same word is spoken.
                if (i == 0)
                {
                    Silent(true);
                    Speak(() => game.recordPanelCtrl.tryAgainObj.activeSelf);
                    Assert.Empty(Data.runData.wordList);
                    Silent(false);
                }
                Speak(() => Data.runData.wordList.Count == i + 1);
                Assert.Equal(game.recordText.text, Data.runData.wordList[i]);
                Assert.True(game.starGroupCtrl.gameObject.activeSelf);
                // Between rounds the stars must hide; in the last round (i == 4) the condition
                // holds at once and Finish takes over.
                Assert.True(FrameLoop.StepUntil(() => !game.starGroupCtrl.gameObject.activeSelf || i == 4, 100));
            }
            Finish("CoreEngine/NextPanel/nextButton", 100);
        }
    }

    public class LadybirdTests : GameHarness
    {
        [Fact]
        public void PickingALeafAndSayingItsWordFliesTheLadybirdOnAndEndsInStars()
        {
            StartGame("TKA11", "ladybirdGame");
            var game = Game<LadybirdGameCtrl>();
            // Leaf group i is used in round i, so at least five groups are needed.
            var groups = game.ladybird_LeatAllCtrl.ladybird_LeafGroupCtrls;
            for (int i = 0; i < 5; i++)
            {
                var leaves = groups[i].GetComponentsInChildren<Ladybird_LeafCtrl>();
                // A round is ready when every leaf in the group shows its word and the previous
                // round's stars are gone.
                Assert.True(FrameLoop.StepUntil(() => leaves.All(l => l.GetWord() != null && l.wordText.gameObject.activeSelf) && !game.starGroupCtrl.gameObject.activeSelf, 100));
                FrameLoop.Step(25);
                // i % 3 spreads the picks over three leaves: rounds 0 to 4 pick leaves 0, 1, 2, 0
                // and 1.
                var leaf = leaves[i % 3];
                // Clicking a leaf starts the recording without Speak; in round 0 the silent
                // recording must bring up tryAgainObj, and the record button then records again
                // with the voice restored.
                if (i == 0)
                {
                    Silent(true);
                    Do("click " + Player.Host.Path(leaf.transform));
                    Assert.True(FrameLoop.StepUntil(() => game.tryAgainObj.activeSelf, 100));
                    Silent(false);
                    Do("click " + Player.Host.Path(CoreEngine.Get.voiceModule.recordButton.transform));
                }
                else
                    Do("click " + Player.Host.Path(leaf.transform));
                Assert.True(FrameLoop.StepUntil(() => Data.runData.wordList.Count == i + 1, 100));
                Assert.Equal(leaf.GetWord(), Data.runData.wordList[i]);
                Assert.True(game.starGroupCtrl.gameObject.activeSelf);
                // The leaf's word must be hidden before the next round starts.
                Assert.True(FrameLoop.StepUntil(() => !leaf.wordText.gameObject.activeSelf, 100));
            }
            Finish("CoreEngine/NextPanel/nextButton", 100);
        }
    }

    public class WhatsMissingTests : GameHarness
    {
        [Theory]
        [InlineData("WhatsMissing")]
        [InlineData("WhatsMissing2")]
        public void SayingTheCoveredPictureEndsInStarsAndSilenceShowsTheWordAfterTwoTries(string scene)
        {
            StartGame("A1", scene);
            // The record panel is found once by path and reused in every round.
            var record = Player.Host.FindPath("CoreEngine/recordPanelCtrl").GetComponent<RecordPanelCtrl>();
            for (int i = 0; i < 5; i++)
            {
                // A round is ready when the hidden sentText equals SentText and the record button
                // is interactable; 60 more frames pass before speaking.
                Assert.True(FrameLoop.StepUntil(() => record.sentText.text == Chivox.SentText && !record.sentText.gameObject.activeSelf && CoreEngine.Get.voiceModule.recordButton.GetComponent<UnityEngine.UI.Button>().interactable, 100));
                FrameLoop.Step(60);
                var word = Chivox.SentText;
                // Round 0 records silence twice: the first try shows tryAgainObj with the word
                // still hidden, the second reveals sentText, and wordList stays empty throughout.
                if (i == 0)
                {
                    Silent(true);
                    Speak(() => record.tryAgainObj.activeSelf);
                    Assert.False(record.sentText.gameObject.activeSelf);
                    Speak(() => record.sentText.gameObject.activeSelf);
                    Assert.Empty(Data.runData.wordList);
                    Silent(false);
                }
                Speak(() => Data.runData.wordList.Count == i + 1);
                Assert.Equal(word, Data.runData.wordList[i]);
                // The word must be hidden again between rounds; the last round (i == 4) passes at
                // once.
                Assert.True(FrameLoop.StepUntil(() => !record.sentText.gameObject.activeSelf || i == 4, 100));
            }
            Finish("CoreEngine/NextPanel/nextButton", 100);
        }
    }

    public class CompleteSentenceTests : GameHarness
    {
        [Fact]
        public void DraggingTheMissingWordsIntoTheSentenceThenSayingItEndsInStars()
        {
            StartGame("TKA11", "TKACompleteSentence");
            var sentence = Player.Host.FindPath("CoreEngine/contentPanel/Sentence").GetComponent<TMPro.TextMeshProUGUI>();
            // Two rounds, one for each of the unit's sentences, S1 and S2.
            for (int i = 0; i < 2; i++)
            {
                List<OBTENORCompleteGame_DragUICtrl> cards = null;
                // cards is assigned inside the predicate, so the list from the last poll is kept
                // once there are three cards besides the template.
                Assert.True(FrameLoop.StepUntil(() => (cards = UnityEngine.Object.FindObjectsOfType<OBTENORCompleteGame_DragUICtrl>().Where(c => c.name != "wordPrefab").ToList()).Count == 3, 100));
                // The first link in the text is the blank, and its ID is the missing word.
                var blank = sentence.textInfo.linkInfo[0];
                // The drop x is the sentence's x plus the blank's first character index plus 0.5;
                // for example, a sentence at x 100 with the blank starting at character 4 gives
                // 104.5.
                float x = sentence.transform.position.x + blank.linkTextfirstCharacterIndex + 0.5f;
                var wrong = cards.First(c => c.GetContent() != blank.GetLinkID());
                // InvariantCulture keeps a dot as the decimal point in the command, whatever the
                // locale.
                Do("drag " + Player.Host.Path(wrong.transform) + " " + x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0");
                // A wrong drop leaves the card active and the blank link still in place.
                Assert.True(wrong.gameObject.activeSelf);
                Assert.Equal(1, sentence.textInfo.linkCount);
                var right = cards.First(c => c.GetContent() == blank.GetLinkID());
                Do("drag " + Player.Host.Path(right.transform) + " " + x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0");
                // The right drop removes the only link and puts the word in the sentence,
                // underlined.
                Assert.Equal(0, sentence.textInfo.linkCount);
                Assert.Contains("<u>" + blank.GetLinkID() + "</u>", sentence.text);
                Speak(() => Data.runData.sentenceDict.Count == i + 1);
            }
            Finish("CoreEngine/NextPanel/nextButton", 100);
        }
    }

    public class FindWrongWordTests : GameHarness
    {
        [Fact]
        public void ClickingTheMisspeltWordMendsItThenSayingTheSentenceEndsInStars()
        {
            StartGame("TKA11", "TKAFindWrongWord");
            var sentence = Player.Host.FindPath("CoreEngine/contentPanel/Sentence").GetComponent<TMPro.TextMeshProUGUI>();
            // at turns a link-ID fragment into a click x, computed the same way as the drop point
            // in the sentence test: the sentence's x plus the link's first character index plus
            // 0.5.
            Func<string, float> at = id => sentence.transform.position.x + sentence.textInfo.linkInfo.First(l => l.GetLinkID().Contains(id)).linkTextfirstCharacterIndex + 0.5f;
            var text = "";
            for (int i = 0; i < 2; i++)
            {
                // A new sentence is ready when it contains the _0_0_ marker and differs from the
                // previous round's text; 20 more frames pass before it is read.
                Assert.True(FrameLoop.StepUntil(() => sentence.text.Contains("_0_0_") && sentence.text != text, 100));
                FrameLoop.Step(20);
                text = sentence.text;
                // Clicking the _1_0_ link must leave the text unchanged.
                Do("click CoreEngine/contentPanel/Sentence " + at("_1_0_").ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0");
                Assert.Equal(text, sentence.text);
                var wrong = sentence.textInfo.linkInfo.First(l => l.GetLinkID().Contains("_0_0_"));
                // The correct word is what follows the five-character _0_0_ marker in the link ID;
                // for example, an ID x_0_0_banana gives banana, which must differ from the link
                // text shown.
                var correct = wrong.GetLinkID().Substring(wrong.GetLinkID().IndexOf("_0_0_") + 5);
                Assert.NotEqual(correct, wrong.GetLinkText());
                Do("click CoreEngine/contentPanel/Sentence " + at("_0_0_").ToString(System.Globalization.CultureInfo.InvariantCulture) + " 0");
                // Clicking the misspelt word removes the marker and shows the correct word closing
                // a color tag.
                Assert.DoesNotContain("_0_0_", sentence.text);
                Assert.Contains(">" + correct + "</color>", sentence.text);
                Speak(() => Data.runData.sentenceDict.Count == i + 1);
            }
            Finish("CoreEngine/NextPanel/nextButton", 100);
        }
    }

    public class PauseAtStartTests : GameHarness
    {
        /// <summary>片头（遮帘、讲解）还没放完、什么都没录时就暂停：成绩面板出现，关掉它后游戏照常开始。</summary>
        [Theory]
        [InlineData("FindImage")]
        [InlineData("TKAFindWrongWord")]
        [InlineData("ladybirdGame")]
        [InlineData("WhackAMole2")]
        public void PausingOnTheGamesFirstFrameShowsTheScorePanelAndTheGameGoesOn(string scene)
        {
            // Every case opens TKA11, and the pause is clicked right after the scene is loaded,
            // with no frame stepped.
            StartGame("TKA11", scene);
            Do("click Canvas/BG/GameTopBar(Clone)/pauseButton");
            Assert.True(Player.Host.FindPath("Canvas/ScorePanel(Clone)")?.activeInHierarchy == true);
            Do("click Canvas/ScorePanel(Clone)/Image/CloseButton");
            // The game counts as going on once Director.game is the GameModule on the scene's
            // controller object.
            Assert.True(FrameLoop.StepUntil(() => Director.game == Game<GameModule>(), 50));
        }
    }
}
