// 单元列表与成绩、词典字母与关卡图、音标页与摄像头（学校版，场景 App）。
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test starts on BookVideo after the SchoolPagesHarness login and then opens one study
    /// page.
    /// </summary>
    public class StudyPagesTests : SchoolPagesHarness
    {
        [Fact]
        public void UnitListShowsTheUnitReportAndStartsTheChosenUnit()
        {
            // 教材页打开时 Data.LoadCourse 找到学生数据里这门课（SCHOOL）的记录；自己导入进来的（未经登录工具登录）又选过单元：回到课程页
            Do("click Canvas/AppMain/mainGroup/BottonBar/bookBtnRect/Button");
            Data.currentUnit = 0;
            LoginTools.isLogin = false;
            // The reload comes after both flags are set, and the frame step lets start-up pick the
            // page.
            Load("App");
            FrameLoop.Step();

            Assert.Equal(Constants.AppPage.Course, PageManager.Get.CurrentPage);
            // 单元成绩：只做过单词（Director 按各元素的 state 计分，FindElement 不设 state，故为 0），课文、对话部分不显示
            Assert.Equal("0", TextAt("Canvas/CoursePanel/UnitPanel/scorrText"));
            Assert.True(Shown("Canvas/CoursePanel/UnitPanel/wordObj"));
            Assert.False(Shown("Canvas/CoursePanel/UnitPanel/paragraphObj") || Shown("Canvas/CoursePanel/UnitPanel/dialogueObj"));
            // The first badge on the unit panel is named "Power Badge 02".
            Assert.Equal("Power Badge 02", TextAt("Canvas/CoursePanel/UnitPanel/Badge1/Name"));
            Assert.False(Shown("Canvas/CoursePanel/UnitPanel/Badge35/pieChart"));

            // The item for class 2 opens Prepare with Data.currentUnit set to 2.
            Do("click Canvas/CoursePanel/classListItems2");
            FrameLoop.Step();
            Assert.Equal("Prepare", Scene);
            Assert.Equal(2, Data.currentUnit);
            Assert.Equal(Director.InType.Book, Director.inType);
        }

        [Fact]
        public void LockedLetterStaysOnTheDictionaryPage()
        {
            Do("click Canvas/AppMain/mainGroup/BottonBar/wordBtnRect/Button");
            // Without a card, letter A shows a clock button and a click on it keeps the App scene.
            Assert.True(Shown("Canvas/DictionaryPanel/A/DownLoadImage(Clone)/ClockButton"));
            Do("click Canvas/DictionaryPanel/A");
            FrameLoop.Step(10);
            Assert.Equal("App", Scene);
        }

        [Fact]
        public void LetterOpensItsLevelMapAndTheFirstLevelStartsAStudyRun()
        {
            OpenLetter("A");   // 还没下载：先下载，再打开
            FrameLoop.Step();

            Assert.Equal("GALDARA dictionary A", TextAt("Canvas/DicMapCtrl/titleText"));
            // The dictionary run is keyed by the letter as its course ID.
            Assert.Equal("A", TKData_Sent.Get.DictData.Data["courseID"]);
            // Level0 and Level5 are shown on the map while Level1 is hidden.
            Assert.True(Shown("Canvas/DicMapCtrl/Level0") && Shown("Canvas/DicMapCtrl/Level5") && !Shown("Canvas/DicMapCtrl/Level1"));
            Do("click Canvas/DicMapCtrl/Level5");   // 第二关未解锁
            Assert.Equal("DictionaryMap", Scene);
            Do("click Canvas/DicMapCtrl/Level0");
            FrameLoop.Step();
            Assert.Equal("Prepare", Scene);
            Assert.Equal(Director.InType.Dictionary, Director.inType);
            // SCHOOL_A_0 has twelve words, but the first level holds ten, starting with apple.
            Assert.Equal(10, Data.dictionaryWordData.book.words.Count);
            Assert.Equal("apple", Data.dictionaryWordData.book.words[0]);
        }

        [Fact]
        public void DictionaryMapBackReportsThePracticeTime()
        {
            OpenLetter("A");
            FrameLoop.Step(10);
            Do("click Canvas/DicMapCtrl/BackButton");
            // Back returns to App within 20 frames, and the practice time has been posted by then.
            Assert.True(FrameLoop.StepUntil(() => Scene == "App", 20));
            Assert.NotEqual("", Posted("/tks/v1/practice_time"));
        }

        [Fact]
        public void IpaPageShowsThePhonemeAndTheWebcamMirror()
        {
            // One fake camera is named, and the finally block clears it so that other tests see
            // none.
            Environment.SetEnvironmentVariable("UNITY_WEBCAMS", "Front Camera");
            try
            {
                Tools.loadedFilename = "ae";   // 成绩页选中的音标
                Do("click Canvas/AppMain/mainGroup/BottonBar/ipaBtnRect/Button");
                // The selected code "ae" is shown as [æ], and the description comes from the
                // ipalist in MasterWordList.json.
                Assert.Equal("[æ]", TextAt("Canvas/IPAPanel/ipaTitle"));
                Assert.Equal("open front vowel, as in apple", TextAt("Canvas/IPAPanel/explainText"));

                Do("click Canvas/IPAPanel/WebcamButton");
                // Two frames give the webcam texture time to start playing.
                FrameLoop.Step(2);
                var tex = Player.Host.FindPath("Canvas/IPAPanel/cameraRawParent/cameraRaw").GetComponent<UnityEngine.UI.RawImage>().texture as WebCamTexture;
                Assert.True(tex != null && tex.isPlaying && tex.deviceName == "Front Camera");
                Do("click Canvas/IPAPanel/WebcamButton");   // 只有一个摄像头：再按关掉
                Assert.False(Shown("Canvas/IPAPanel/cameraRawParent"));
                // The texture stops when the camera view is closed.
                Assert.False(tex.isPlaying);
            }
            finally { Environment.SetEnvironmentVariable("UNITY_WEBCAMS", null); }
        }
    }
}
