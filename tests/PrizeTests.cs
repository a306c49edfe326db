// 奖励页、香闺贴纸与转盘、拼图（场景 MyHouse、JigsawPuzzle）。
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sticker, turntable and puzzle tests, run over the school pages set up by SchoolPagesHarness.
    /// </summary>
    public class PrizeTests : SchoolPagesHarness
    {
        /// <summary>
        /// Path prefix of the house controller's UI, joined with child paths below.
        /// </summary>
        private const string House = "Canvas/MyHouseCtrl/";

        /// <summary>
        /// Waits until the MyHouse scene has loaded its sticker names, because every check below
        /// reads trays and the house after that load.
        /// </summary>
        private void OpenHouse()
        {
            Do("click Canvas/AppMain/mainGroup/BottonBar/prizeBtnRect/Button");
            Assert.True(FrameLoop.StepUntil(() => Scene == "MyHouse" && MyHouseCtrl.Instance != null && MyHouseCtrl.Instance.allPasterNames.Count > 0, 20));
        }

        [Fact]
        public void StickersArePlacedErasedAndSavedOnTheWayBack()
        {
            OpenHouse();
            var tray = Player.Host.FindPath(House + "Pasters/beds");
            Assert.Equal(2, tray.transform.childCount);   // 三张里一张已贴在香闺里
            Assert.Equal("bed-in", Player.Host.FindPath("Canvas/House/bed").GetComponent<UnityEngine.UI.Image>().sprite.name);

            // Drops the tray's bed on the canvas: House then holds the bed already placed plus
            // this one.
            Do("drag " + House + "Pasters/beds/bed Canvas/MyHouseCtrl");
            Assert.Equal(2, Player.Host.FindPath("Canvas/House").transform.childCount);
            // The eraser clears every placed sticker and returns each to its tray: 0 in House, 3
            // in the tray.
            Do("click " + House + "EraserButton");
            Assert.Equal(0, Player.Host.FindPath("Canvas/House").transform.childCount);
            Assert.Equal(3, tray.transform.childCount);
            // Places one bed again, so exactly one position should be saved.
            Do("drag " + House + "Pasters/beds/bed Canvas/MyHouseCtrl");

            Do("click " + House + "BackButton");
            Assert.True(FrameLoop.StepUntil(() => Scene == "App", 30));
            // The sticker data is a JSON string nested in the posted body, so its quotes appear
            // escaped in the matches below.
            var saved = Posted("/tks/v1/save_paster_data");
            Assert.Contains("\\\"id\\\":\\\"bed\\\",\\\"pastersPos\\\":[{\\\"x\\\":", saved);
            // A second position would start with "},{" after the first, so its absence proves only
            // one bed was saved.
            Assert.DoesNotContain("},{\\\"x\\\"", saved);   // 只剩一张贴在香闺里
        }

        [Fact]
        public void TurntableDrawCostsStarsAndGivesThreeStickers()
        {
            OpenHouse();
            Do("click " + House + "NewButton");
            // The first draw costs 40 stars.
            Assert.Equal("40", TextAt(House + "Turntable/Prize"));
            Do("click " + House + "Turntable/TurnButton");
            // Waits for the paid draw to show 60 stars, then gives the wheel 15 more frames to
            // hand out the prize.
            Assert.True(FrameLoop.StepUntil(() => TextAt(House + "TopBar/goldText") == "60", 40));
            FrameLoop.Step(15);
            Assert.Equal(8, MyHouseCtrl.Instance.allPasterNames.Count);
            // The won sticker is the second entry of house "0"; its tray is named by the id plus
            // "s".
            var won = MyHouseCtrl.Instance.pasterData.FindHouse("0").pasters[1].id;
            Assert.Equal(3, Player.Host.FindPath(House + "Pasters/" + won + "s").transform.childCount);
            // 60 颗星不够下一次的 60：转盘按钮不可按
            Assert.Equal("60", TextAt(House + "Turntable/Prize"));
            Assert.False(Player.Host.FindPath(House + "Turntable/TurnButton").GetComponent<UnityEngine.UI.Button>().interactable);

            Do("click " + House + "Turntable/CloseButton");
            Assert.True(FrameLoop.StepUntil(() => !Shown(House + "Turntable"), 20));
            // Closing the turntable saves the stickers, including the new one, and posts the
            // scores.
            Assert.Contains(won, Posted("/tks/v1/save_paster_data"));
            Assert.NotEqual("", Posted("/tks/v1/ipa_scores"));
        }

        [Fact]
        public void PuzzleOpensForABookWithProgressAndIsSolvedWithTheArrowKeys()
        {
            // randomStepNum is static and shared by all tests, so it is put back in finally even
            // when an assertion fails.
            var steps = MyPuzzle.randomStepNum;
            MyPuzzle.randomStepNum = 0;   // 不打乱：从拼好的状态开始
            try
            {
                Data.student.Book("TKA1").words.Add(new StudentData.ScoreObj { id = "cat", score = 70 });   // 课本学完：整幅拼图
                PageManager.Get.ChangePage(Constants.AppPage.Prize);
                Do("click Canvas/PrizePanelCtrl/PuzzlesButton");
                Assert.True(Shown("Canvas/JigsawPanel"));
                Assert.True(Shown("Canvas/JigsawPanel/TKA2/Image"));   // 没学过的课本蒙着
                // A book not yet learnt also has its button turned off, so it cannot open a
                // puzzle.
                Assert.False(Player.Host.FindPath("Canvas/JigsawPanel/TKA2").GetComponent<UnityEngine.UI.Button>().interactable);
                Do("click Canvas/JigsawPanel/TKA1");
                Assert.True(FrameLoop.StepUntil(() => Scene == "JigsawPuzzle", 10));
                FrameLoop.Step();
                Assert.Equal("TKA1", MyPuzzle.spriteName);
                // 1 means the whole book is learnt, after the score added above.
                Assert.Equal(1f, MyPuzzle.bookSchedule);
                // A solved board with no shuffle: all 16 tiles sit in the pool.
                Assert.Equal(16, Player.Host.FindPath("Canvas/JigsawPuzzleCtrl/tilePool").transform.childCount);

                Do("key UpArrow");   // 空块在最下一行：向上无块可移
                Assert.Equal("步数：0", TextAt("Canvas/JigsawPuzzleCtrl/stepNumText"));
                // Down moves the tile above the blank into it; 6 frames let the move finish before
                // the step counter is read.
                Do("key DownArrow");
                FrameLoop.Step(6);
                Assert.Equal("步数：1", TextAt("Canvas/JigsawPuzzleCtrl/stepNumText"));
                Assert.Equal(PuzzleGameState.Playing, MyPuzzle.currentGameState);
                // Moving that tile back restores the solved board: 2 steps, and the state becomes
                // Win.
                Do("key UpArrow");
                FrameLoop.Step(6);
                Assert.Equal("步数：2", TextAt("Canvas/JigsawPuzzleCtrl/stepNumText"));
                Assert.Equal(PuzzleGameState.Win, MyPuzzle.currentGameState);

                Do("click Canvas/JigsawPuzzleCtrl/BackButton");
                FrameLoop.Step();
                Assert.Equal("App", Scene);
            }
            finally { MyPuzzle.randomStepNum = steps; }
        }

        /// <summary>
        /// Without the extra word score the book is only half learnt, so the same two moves that
        /// win above leave the game Playing.
        /// </summary>
        [Fact]
        public void PuzzleOfAHalfLearntBookCannotBeWon()
        {
            var steps = MyPuzzle.randomStepNum;
            MyPuzzle.randomStepNum = 0;
            try
            {
                PageManager.Get.ChangePage(Constants.AppPage.Prize);
                Do("click Canvas/PrizePanelCtrl/PuzzlesButton");
                Do("click Canvas/JigsawPanel/TKA1");
                Assert.True(FrameLoop.StepUntil(() => Scene == "JigsawPuzzle", 10));
                FrameLoop.Step();
                // 0.5: half of the book's progress, the case in which winning is not allowed.
                Assert.Equal(0.5f, MyPuzzle.bookSchedule);
                Do("key DownArrow");
                FrameLoop.Step(6);
                Do("key UpArrow");
                FrameLoop.Step(6);
                Assert.Equal(PuzzleGameState.Playing, MyPuzzle.currentGameState);
            }
            finally { MyPuzzle.randomStepNum = steps; }
        }

        [Fact]
        public void ProgressPageShowsWhichUnitsAreDoneAndGoesBackToTheBooks()
        {
            PageManager.Get.ChangePage(Constants.AppPage.Prize);
            Do("click Canvas/PrizePanelCtrl/PuzzlesButton");
            Do("click Canvas/JigsawPanel/ProgressButton");
            // The progress page replaces the prize panel rather than opening on top of it.
            Assert.True(Shown("Canvas/ShowJigsawPanel") && !Shown("Canvas/PrizePanelCtrl"));
            Assert.True(Shown("Canvas/ShowJigsawPanel/bookImage/Unit1"));   // 单元还没做完：盖着
            Do("click Canvas/ShowJigsawPanel/BackButton");
            // Back from progress returns to the Jigsaw page, not to Prize.
            Assert.Equal(Constants.AppPage.Jigsaw, PageManager.Get.CurrentPage);
            Assert.True(Shown("Canvas/JigsawPanel") && !Shown("Canvas/ShowJigsawPanel"));
        }
    }
}
