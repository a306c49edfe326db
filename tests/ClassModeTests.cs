// 课堂模式：书的锁与下载、选单元、继续或重新开始互动课堂（场景 App）。
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests start on the class page; until CardsPassed("TKDICT") is called, book A1 shows the
    /// Clock icon and stays locked.
    /// </summary>
    public class ClassModeTests : SchoolPagesHarness
    {
        private const string Page = "Canvas/BookVideoPanel/";
        private const string Units = Page + "SelectUnitPanel/";

        /// <summary>
        /// Switching to the book tab and back shows the class page again, so it reflects a card
        /// check passed after it was first opened.
        /// </summary>
        private static void ReopenPage()
        {
            Do("click Canvas/AppMain/mainGroup/BottonBar/bookBtnRect/Button");
            Do("click Canvas/AppMain/mainGroup/BottonBar/classBtnRect/Button");
        }

        [Fact]
        public void BookWithoutACardStaysLocked()
        {
            Assert.True(Shown(Page + "A1/DownLoad/Clock"));
            Do("click " + Page + "A1");
            Assert.False(Shown(Units));
            Assert.Equal("5%", TextAt(Page + "A1/scheduleText"));   // 20 节课里结课 1 节
        }

        [Fact]
        public void BookDownloadsItsUnitsThenItsUnitsStartOrResumeTheClass()
        {
            CardsPassed("TKDICT");
            ReopenPage();
            Assert.True(Shown(Page + "A1/DownLoad/Down"));
            Do("click " + Page + "A1/DownLoad/Down");
            // Downloading counts as finished when the A1 DownLoad group hides, given up to 30
            // steps.
            Assert.True(FrameLoop.StepUntil(() => !Shown(Page + "A1/DownLoad"), 30));
            Assert.Equal("100%", TextAt(Page + "DownBar/Down/Text"));   // 三个单元：不是 3 × 33%
            // The fill amount must be 1 within three decimal places, matching the 100% text.
            Assert.Equal(1f, Player.Host.FindPath(Page + "DownBar/Down/Bar/Fill").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
            Assert.True(File.Exists(Path.Combine(Constants.SavePath, "a1p01.ab")) && File.Exists(Path.Combine(Constants.SavePath, "a1p02.ab")));
            // The download also records unit a1p02's version, 2.
            Assert.Equal("2", Data.FindVersion("a1p02").version);
            Do("click " + Page + "DownBar/Down/OkButton");

            Do("click " + Page + "A1");
            Assert.True(Shown(Units + "Types/A") && !Shown(Units + "Types/B"));
            // Unit 1 is already downloaded, so it shows no per-unit download button.
            Assert.False(Shown(Units + "Types/A/1/UnitDownLoadImage(Clone)/DownLoadButton"));
            Assert.True(Shown(Units + "Types/A/2/large"));   // 结课 9/10 颗星

            Do("click " + Units + "Types/A/1");   // 未结课：问继续还是重新开始
            Assert.True(Shown(Units + "ClearBlocker"));
            // YesButton continues the unfinished class, so the explain scene opens on its saved
            // page P3 rather than on the intro.
            Do("click " + Units + "ClearBlocker/YesButton");
            Assert.True(FrameLoop.StepUntil(() => Scene == ExplainManage.explainName, 20));
            Assert.Equal(Director.InType.Class, Director.inType);
            Assert.Equal("A1_1", Data.interactiveClass.classID);
            Assert.Equal("P3", ExplainManage.explainItem.page);
        }

        [Fact]
        public void FinishedUnitStartsANewClass()
        {
            CardsPassed("TKDICT");
            ReopenPage();
            Do("click " + Page + "A1/DownLoad/Down");
            Assert.True(FrameLoop.StepUntil(() => !Shown(Page + "A1/DownLoad"), 30));
            Do("click " + Page + "A1");
            Do("click " + Units + "Types/A/2");
            // A finished unit skips the continue-or-restart question and starts a new, unfinished
            // class on the intro page TL.
            Assert.False(Shown(Units + "ClearBlocker"));
            Assert.True(FrameLoop.StepUntil(() => Scene == ExplainManage.explainName, 20));
            Assert.Equal("2", Data.interactiveClass.unitID);
            Assert.False(Data.interactiveClass.isEnd);
            Assert.Equal("TL", ExplainManage.explainItem.page);
        }

        [Fact]
        public void DeletingABooksUnitsAsksFirstThenOffersTheDownloadAgain()
        {
            CardsPassed("TKDICT");
            ReopenPage();
            Do("click " + Page + "A1/DownLoad/Down");
            Assert.True(FrameLoop.StepUntil(() => !Shown(Page + "A1/DownLoad"), 30));
            Do("click " + Page + "DeleteButton");
            // In delete mode the Delete icon only asks; the bundle stays on disk until YesButton
            // is clicked.
            Do("click " + Page + "A1/DownLoad/Delete");
            Assert.True(Shown(Page + "DownBar/Delete"));
            Assert.True(File.Exists(Path.Combine(Constants.SavePath, "a1p01.ab")));
            Do("click " + Page + "DownBar/Delete/YesButton");
            Assert.False(File.Exists(Path.Combine(Constants.SavePath, "a1p01.ab")));
            Assert.True(Shown(Page + "DownBar/Delete/Done"));
            Do("click " + Page + "OkButton");
            // With the units gone, the Down icon is offered again.
            Assert.True(Shown(Page + "A1/DownLoad/Down"));
        }
    }
}
