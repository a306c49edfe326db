// 底栏与页面切换、设置、确认框、版本选择、课本块下载删除（学校版，场景 App）。
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SchoolPagesTests : SchoolPagesHarness
    {
        /// <summary>
        /// Prefix of the bottom-bar buttons; each test appends a button name.
        /// </summary>
        private const string Bar = "Canvas/AppMain/mainGroup/BottonBar/";
        /// <summary>
        /// Prefix of the shared confirmation dialog, which every confirmation in these tests
        /// reuses.
        /// </summary>
        private const string Confirm = "Canvas/ConfirmGroup(Clone)/ConfirmDialog/";

        [Fact]
        public void BottomBarOpensEachPageAndThePrizeButtonTheStickerHouse()
        {
            // The book button switches to the Exer page and hides the class page that was shown
            // after login.
            Do("click " + Bar + "bookBtnRect/Button");
            Assert.Equal(Constants.AppPage.Exer, PageManager.Get.CurrentPage);
            Assert.True(Shown("Canvas/ExerPanel") && !Shown("Canvas/BookVideoPanel"));
            Do("click " + Bar + "wordBtnRect/Button");
            Assert.True(Shown("Canvas/DictionaryPanel") && !Shown("Canvas/ExerPanel"));
            Do("click " + Bar + "classBtnRect/Button");
            Assert.True(Shown("Canvas/BookVideoPanel") && !Shown("Canvas/DictionaryPanel"));
            Do("click " + Bar + "SetButton");
            Assert.True(Shown("Canvas/SettingsPanel"));
            // The settings name field shows the username from the login answer that ServerHarness
            // writes.
            Assert.Equal("Tom", TextAt("Canvas/SettingsPanel/nameText"));
            Do("click " + Bar + "prizeBtnRect/Button");
            // The scene change happens only on the next frame, so the check waits one step.
            FrameLoop.Step();
            Assert.Equal("MyHouse", Scene);
        }

        [Fact]
        public void ConfirmationsRunOnlyTheirOwnHandler()
        {
            // A real student data file is written so that it is visible whether a confirmed delete
            // has run.
            var studentFile = Data.GetStudentDataPath() + Constants.fileStudentData + ".json";
            File.WriteAllText(studentFile, "{}");
            // FirstOpen is set so that a confirmed tutorial reset can be seen removing it.
            PlayerPrefs.SetString("FirstOpen", "true");
            Do("click " + Bar + "SetButton");

            Do("click Canvas/SettingsPanel/DeleteDataButton");
            Assert.StartsWith("Are you sure to perform the operation?", TextAt(Confirm + "DetailsText"));
            // No only closes the dialog; the file is still there afterwards.
            Do("click " + Confirm + "NoButton");
            Assert.False(Shown(Confirm + "DetailsText"));
            Assert.True(File.Exists(studentFile));

            Do("click Canvas/SettingsPanel/ResetTutorialButton");
            Assert.Equal("Restore all tutorials?", TextAt(Confirm + "DetailsText"));
            // Yes here clears FirstOpen but keeps the student file, which shows the earlier delete
            // handler was not kept on this dialog.
            Do("click " + Confirm + "YesButton");
            Assert.False(PlayerPrefs.HasKey("FirstOpen"));
            Assert.True(File.Exists(studentFile));

            // 另一处的确认（没有麦克风时录音）：按“是”不再带上前面删除数据的处理
            Do("click Canvas/SettingsPanel/DeleteDataButton");
            // Opening and dismissing the delete dialog again leaves a pending delete that a later
            // Yes must not run.
            Do("click " + Confirm + "NoButton");
            // UNITY_MIC set to "none" makes the record button report a missing microphone; the
            // finally block clears it again so later tests have a microphone.
            System.Environment.SetEnvironmentVariable("UNITY_MIC", "none");
            try { CoreEngine.Get.voiceModule.onRecordButtonClicked(); }
            finally { System.Environment.SetEnvironmentVariable("UNITY_MIC", null); }
            Assert.Equal("未检测到麦克风，请连接麦克风", TextAt(Confirm + "DetailsText"));
            Do("click " + Confirm + "YesButton");
            // Yes on the microphone dialog leaves the student file in place.
            Assert.True(File.Exists(studentFile));

            Do("click Canvas/SettingsPanel/DeleteDataButton");
            // Only a Yes on the delete dialog itself removes the file.
            Do("click " + Confirm + "YesButton");
            Assert.False(File.Exists(studentFile));
        }

        [Fact]
        public void CourseExpiredOffersOnlyYesAndErrorsCollectInTheErrorPanel()
        {
            new_Engine.AppMain.Get.onCourseExpired(new System.DateTime(2016, 5, 1));
            Assert.Equal("The course is not activated. Please contact the school.", TextAt(Confirm + "DetailsText"));
            // The expiry dialog hides its No button, leaving Yes as the only way out.
            Assert.False(Shown(Confirm + "NoButton"));
            Do("click " + Confirm + "YesButton");
            Assert.False(Shown(Confirm + "DetailsText"));
            // Yes only closes the dialog; the page stays on BookVideo.
            Assert.Equal(Constants.AppPage.BookVideo, PageManager.Get.CurrentPage);

            Tools.Error("book bundle missing");
            Tools.Error("word bundle missing");
            // Each error is appended with a leading newline, so two errors give "\nbook bundle
            // missing\nword bundle missing".
            Assert.Equal("\nbook bundle missing\nword bundle missing", TextAt("Canvas/ErrorPanel(Clone)/errorText"));
        }

        [Fact]
        public void LogOutAfterConfirmingReportsTheLogoutAndShowsTheLoginPage()
        {
            Do("click " + Bar + "SetButton");
            Do("click Canvas/SettingsPanel/LogoutButton");
            Assert.Equal("Are you sure to log out?", TextAt(Confirm + "DetailsText"));
            Do("click " + Confirm + "YesButton");

            // The wait checks PageManager.Get for null before reading the page and allows up to 30
            // frames for the Login page and panel.
            Assert.True(FrameLoop.StepUntil(() => PageManager.Get != null && PageManager.Get.CurrentPage == Constants.AppPage.Login && Shown("Canvas/LoginPanel"), 30));
            Assert.False(LoginTools.isLogin);
            // The student_state post sent on logout carries "code":"13".
            Assert.Contains("\"code\":\"13\"", Posted("/tks/v1/student_state"));
            // Posted returns an empty string for a path the server never received, so NotEqual("")
            // shows that a post happened.
            Assert.NotEqual("", Posted("/tks/v1/logout"));
            Assert.NotEqual("", Posted("/tks/v1/use_time"));
        }

        [Fact]
        public void SaveFolderChoiceIsKeptAndBookDownloadsGoThere()
        {
            // The folder lies under this test's Root, so it is gone with the test's files.
            var folder = Path.Combine(Root, "chosen");
            Do("click " + Bar + "SetButton");
            Do("click Canvas/SettingsPanel/Tab5");
            // Tab5 opens the save pane, which starts by showing the current Constants.SavePath.
            Assert.Equal(Constants.SavePath, TextAt("Canvas/SettingsPanel/SavePane/Path/Text"));
            // The test sets CompentPath directly instead of opening the folder dialog.
            Constants.CompentPath = folder;   // 在文件夹对话框里选定后的状态
            Do("click Canvas/SettingsPanel/SavePane/EnsureButton");
            Assert.Equal(folder, PlayerPrefs.GetString("SavePath"));
            Assert.True(Shown("Canvas/SettingsPanel/SavePane/Hint"));
            // The hint is visible right after saving and hidden 21 frames later.
            FrameLoop.Step(21);
            Assert.False(Shown("Canvas/SettingsPanel/SavePane/Hint"));

            // The card TKADVAI-1 unlocks the TKA11 tile.
            CardsPassed("TKADVAI-1");
            BookPage("TKA11");
            Do("click Canvas/ExerPanel/TKAPanls/TKA11");
            // The download lands in the chosen folder, not the default SavePath.
            Assert.True(FrameLoop.StepUntil(() => File.Exists(Path.Combine(folder, "school_tka11_0.ab")), 30));
            Assert.Equal("100%", TextAt("Canvas/PageManager/DownloadImage/text"));
            // The version is read from VersionData.json, where every entry in Bundles is version
            // "2".
            Assert.Equal("2", Data.FindVersion("school_tka11_0").version);
        }

        [Fact]
        public void FolderDialogClosedWithoutAChoiceLeavesTheFolderEmpty()
        {
            Do("click " + Bar + "SetButton");
            Do("click Canvas/SettingsPanel/Tab5");
            // The dialog blocks the click, so a timer closes it: every 300 ms it closes the first
            // open form it finds, and it stops itself before closing so only one form is closed.
            var timer = new System.Windows.Forms.Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms) { timer.Stop(); f.Close(); break; }
            };
            timer.Start();
            Do("click Canvas/SettingsPanel/SavePane/SaveButton");
            timer.Dispose();
            // Closing the dialog without a choice leaves both the path and the text empty.
            Assert.Equal("", Constants.CompentPath);
            Assert.Equal("", TextAt("Canvas/SettingsPanel/SavePane/Path/Text"));
        }

        [Fact]
        public void FullScreenButtonsSwitchTheWindowAndRememberIt()
        {
            Do("click " + Bar + "SetButton");
            Do("click Canvas/SettingsPanel/Tab1");
            // Full screen is stored as the string "true", and each button hides itself and shows
            // the other.
            Do("click Canvas/SettingsPanel/Display/FullBtn");
            Assert.True(Screen.fullScreen);
            Assert.Equal("true", PlayerPrefs.GetString("Full"));
            Assert.True(Shown("Canvas/SettingsPanel/Display/WinBtn") && !Shown("Canvas/SettingsPanel/Display/FullBtn"));
            Do("click Canvas/SettingsPanel/Display/WinBtn");
            Assert.False(Screen.fullScreen);
            Assert.Equal("false", PlayerPrefs.GetString("Full"));
        }

        [Fact]
        public void VersionPickerListsTheCourseVersionsAndSwitchesTheShelf()
        {
            Do("click " + Bar + "bookBtnRect/Button");
            // Before a version is picked, the Exer page shows the A1 shelf.
            Assert.True(Shown("Canvas/ExerPanel/A1Panls") && !Shown("Canvas/ExerPanel/TKAPanls"));
            Do("click Canvas/ExerPanel/VersionButton");
            Assert.Equal(Constants.AppPage.Version, PageManager.Get.CurrentPage);
            var list = Player.Host.FindPath("Canvas/VersionPanel/versionSV").GetComponent<SuperScrollView.LoopListView2>();
            // The two shown items match the two versions under SCHOOL in CourseData.json.
            Assert.Equal(2, list.ShownItemCount);
            Assert.Equal("TK Phonics", list.GetShownItemByIndex(1).GetComponent<SimpleListItem>().titleText.text);

            // The list item is clicked through the event system, because it is found as a
            // component and not by a path.
            ExecuteClick(list.GetShownItemByIndex(1).gameObject);
            Assert.Equal(Constants.AppPage.Exer, PageManager.Get.CurrentPage);
            Assert.Equal("TK Phonics", TextAt("Canvas/ExerPanel/versionText"));
            // Picking TK Phonics returns to Exer and shows the TKP shelf.
            Assert.True(Shown("Canvas/ExerPanel/TKPPanls") && !Shown("Canvas/VersionPanel"));
        }

        [Fact]
        public void BookTileLockedWithoutACardOpensNothing()
        {
            BookPage("TKA11");
            // With no card, the tile shows a clock button instead of a download button.
            Assert.True(Shown("Canvas/ExerPanel/TKAPanls/TKA11/DownLoadImage(Clone)/ClockButton"));
            Do("click Canvas/ExerPanel/TKAPanls/TKA11");
            // Ten frames pass with no scene change and no download panel, so the click did
            // nothing.
            FrameLoop.Step(10);
            Assert.Equal("App", Scene);
            Assert.False(Shown("Canvas/PageManager/DownloadImage"));
        }

        [Fact]
        public void BookTileDownloadsThenOpensTheBookAndDeletesIt()
        {
            CardsPassed("TKADVAI-1");
            var tile = BookPage("TKA11");
            Assert.True(Shown(tile + "/DownLoadImage(Clone)/DownLoadButton"));
            // Without a chosen folder, downloads go to Constants.SavePath.
            var file = Path.Combine(Constants.SavePath, "school_tka11_0.ab");
            // 服务器上还没有这一册的包：下载失败，面板可关，块仍是“下载”
            File.Delete(Path.Combine(DataDir, "download/school_tka11_0.ab"));
            Do("click " + tile);
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/PageManager/DownloadImage/button"), 30));
            Assert.False(File.Exists(file));
            Assert.True(Shown(tile + "/DownLoadImage(Clone)/DownLoadButton"));
            Do("click Canvas/PageManager/DownloadImage/button");
            // Putting the bundle back makes the second click's download succeed.
            Zip("download/school_tka11_0.ab", ("bundle.txt", "school_tka11_0"));

            Do("click " + tile);
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/PageManager/DownloadImage/button"), 30));
            Assert.True(File.Exists(file));
            Assert.False(Shown(tile + "/DownLoadImage(Clone)/DownLoadButton"));
            Do("click Canvas/PageManager/DownloadImage/button");

            // Once downloaded, a click on the tile opens the unit in the Prepare scene instead of
            // downloading again.
            Do("click " + tile);
            FrameLoop.Step(10);
            Assert.Equal("Prepare", Scene);
            Assert.Equal("TKA11", Data.BookID);
            Assert.Equal(Director.InType.Book, Director.inType);
            // The unit's words come from SCHOOL_TKA11_0.json in book.ab.
            Assert.Equal(new[] { "apple", "cat" }, Data.bookWordData.book.words);
            Assert.Equal("TKA B1 U1", TextAt("Canvas/BG/GameTopBar(Clone)/titleText"));   // 块名即单元号：第 1 册第 1 单元
            Do("click CoreEngine/backButton");
            FrameLoop.Step(10);
            Assert.Equal("App", Scene);

            // In delete mode the tile shows a delete button, and a click removes the file instead
            // of opening the unit.
            Do("click Canvas/ExerPanel/deleteButton");
            Assert.True(Shown(tile + "/DownLoadImage(Clone)/DeleteButton"));
            Do("click " + tile);
            Assert.False(File.Exists(file));
            // OK leaves delete mode, and the tile goes back to showing the download button.
            Do("click Canvas/ExerPanel/OkButton");
            Assert.True(Shown(tile + "/DownLoadImage(Clone)/DownLoadButton"));
        }

        /// <summary>
        /// Sends a pointer click to the object; ExecuteHierarchy walks up from it to the first
        /// object that has a click handler, so clicking a child still reaches the list item's
        /// handler.
        /// </summary>
        private static void ExecuteClick(GameObject go) =>
            UnityEngine.EventSystems.ExecuteEvents.ExecuteHierarchy(go, new UnityEngine.EventSystems.PointerEventData(null), UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler);
    }
}
