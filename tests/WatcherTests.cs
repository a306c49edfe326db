/*
 * Runs the app's background watchers through the server harness: the update prompt driven by the
 * version reply, forced logout reported by the is_login reply, logout before quitting, and the
 * idle warning bar. The constructor writes canned replies for the logout, logout-code and use_time
 * endpoints, and single tests overwrite or delete them. Each test loads the App scene, usually
 * logs in, steps frames until a condition holds, and then checks UI state, Application.HasQuit and
 * the bodies posted to the server.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit builds a new instance for each Fact, so the constructor rewrites the three replies
    /// before every test, and a test's deletion cannot leak into the next one.
    /// </summary>
    public class WatcherTests : ServerHarness
    {
        public WatcherTests()
        {
            Write("tks/v1/logout.json", "{\"errorinfo\":{\"errorid\":1}}");
            Write("tks/v1/logout_code.json", "{\"code\":200}");
            Write("tks/v1/use_time.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"timesleft\":\"0\"}}");
        }

        [Fact]
        public void UpdateCheckOnTheLoginPageOffersTheNewVersion()
        {
            Write("tks/v1/version.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"new_ver\":\"2.0\",\"last_ver\":\"1.0\"}}");
            Load("App");

            Assert.True(Player.Host.FindPath("Canvas/UpdateVer").activeInHierarchy);
            Assert.Contains("2.0", TextAt("Canvas/UpdateVer/text"));
            // The ignore button must close the whole UpdateVer panel, not only hide itself.
            Do("click Canvas/UpdateVer/ignoreButtonObj");
            Assert.False(Player.Host.FindPath("Canvas/UpdateVer").activeInHierarchy);
        }

        [Fact]
        public void UpdateBelowTheLastUsableVersionCannotBeIgnored()
        {
            // This test uses the same new_ver as the previous one but a higher last_ver, and in
            // that case the ignore button must be inactive.
            Write("tks/v1/version.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"new_ver\":\"2.0\",\"last_ver\":\"1.5\"}}");
            Load("App");

            Assert.True(Player.Host.FindPath("Canvas/UpdateVer").activeInHierarchy);
            Assert.False(Player.Host.FindPath("Canvas/UpdateVer/ignoreButtonObj").activeSelf);
        }

        [Fact]
        public void ForcedLogoutShowsTheMessageAndItsButtonQuits()
        {
            Write("tks/v1/is_login.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"login\":false}}");
            Load("App");
            LogIn();

            // StepUntil's boolean result is asserted, so the panel must appear within the given
            // bound instead of the test waiting without end.
            Assert.True(FrameLoop.StepUntil(() => Player.Host.FindPath("Canvas/OfflineMessage/Panel").activeSelf, 20));
            Assert.Contains("forced to log out", TextAt("Canvas/OfflineMessage/Panel/Text"));
            Do("click Canvas/OfflineMessage/Panel/QuitButton");
            Assert.True(FrameLoop.StepUntil(() => Application.HasQuit, 20));
            // Quitting from the forced-logout message still posts the same student_state report
            // that the normal quit path sends.
            Assert.Contains("\"code\":\"13\"", Posted("/tks/v1/student_state"));
        }

        [Fact]
        public void QuitWhileLoggedInLogsOutBeforeQuitting()
        {
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => LoginTools.isLogin, 20));

            Application.Quit();
            // Quit is held back while a pupil is logged in, so right after the call the app has
            // not quit yet.
            Assert.False(Application.HasQuit);

            Assert.True(FrameLoop.StepUntil(() => Application.HasQuit, 20));
            Assert.Contains("\"code\":\"13\"", Posted("/tks/v1/student_state"));
            // Both reports must arrive before the deferred quit completes, and the use_time body
            // carries the logged-in account.
            Assert.Contains("\"account\":\"stu01\"", Posted("/tks/v1/use_time"));
        }

        [Fact]
        public void QuitStillHappensWhenTheLogoutRequestFails()
        {
            // Without this file the logout request fails, yet quit must still complete and
            // use_time must still be posted.
            File.Delete(Path.Combine(DataDir, "tks/v1/logout.json"));   // 服务器的退出接口答 404
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => LoginTools.isLogin, 20));

            Application.Quit();
            Assert.True(FrameLoop.StepUntil(() => Application.HasQuit, 20));
            Assert.Contains("\"account\":\"stu01\"", Posted("/tks/v1/use_time"));
        }

        [Fact]
        public void APupilWhoOnlyClicksStaysLoggedIn()
        {
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => LoginTools.isLogin, 20));
            // Each gap of 1000 frames is shorter than the 1750 + 60 = 1810 idle frames after which
            // the next test sees the bar. The clicks reset the count, so 4000 frames in total pass
            // without a warning.
            for (int i = 0; i < 3; i++)
            {
                Do("frames 1000");
                Do("click Canvas/LoadingPanel");   // 任何点击都算操作
            }
            Do("frames 1000");
            Assert.False(GlobalDetection.Get.OverBar.activeSelf);
            Assert.False(Application.HasQuit);
        }

        [Fact]
        public void IdleWarningCanBeDismissedAndOtherwiseLogsOut()
        {
            Load("App");
            LogIn();
            Assert.True(FrameLoop.StepUntil(() => LoginTools.isLogin, 20));
            var overBar = GlobalDetection.Get.OverBar;

            // The bar must appear between 1750 and 1810 idle frames after login.
            FrameLoop.Step(1750);
            Assert.False(overBar.activeSelf);
            FrameLoop.Step(60);
            Assert.True(overBar.activeSelf);
            Assert.Contains("logged out in", GlobalDetection.Get.Hint.text);

            Do("click GlobalDetection/OverBar/ConBtn");
            Assert.False(overBar.activeSelf);
            // The dismiss click restarts the idle count, so a full 1810-frame span plus 110 more
            // frames without input must pass before the automatic logout and quit.
            FrameLoop.Step(1810 + 110);
            Assert.True(FrameLoop.StepUntil(() => Application.HasQuit, 20));
            Assert.Contains("\"code\":\"13\"", Posted("/tks/v1/student_state"));
        }
    }
}
