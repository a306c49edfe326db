/*
 * Drives the login panel by typing into and clicking UI paths against the staged server. It then
 * checks the hint text, the current page, LoginTools.isLogin and the request bodies that were
 * posted. Password and SMS logins reach the Loading page. A wrong password, an empty account, a
 * wrong SMS code and the refused cloud login stay on Login.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LoginTests : ServerHarness
    {
        /// <summary>
        /// The TKLogin panel writes its refusals and its SMS-sent message here.
        /// </summary>
        private const string Hint = "Canvas/LoginPanel/HintBar/info_hint";

        public LoginTests()
        {
            Load("App");
        }

        [Fact]
        public void PasswordLoginLandsOnTheLoadingPage()
        {
            LogIn();

            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.Loading, 20));
            Assert.True(LoginTools.isLogin);
            Assert.Equal("stu01", Data.loginData.data.account);
            Assert.Equal("stu01", Data.student.account);
            // The password travels as Tools.UserMd5 of the typed text and is matched as a JSON
            // fragment of the posted body.
            Assert.Contains("\"password\":\"" + Tools.UserMd5("123456") + "\"", Posted("/tks/v1/login"));
            Assert.Contains("\"code\":\"12\"", Posted("/tks/v1/student_state"));
        }

        [Fact]
        public void WrongPasswordIsRefused()
        {
            Do("type Canvas/LoginPanel/TKLogin/IG_AP/input_account stu01");
            Do("type Canvas/LoginPanel/TKLogin/IG_AP/input_password 654321");
            Do("click Canvas/LoginPanel/TKLogin/LoginBtn");

            // StartsWith allows further text after the message.
            Assert.StartsWith("Invalid Username or password.", TextAt(Hint));
            Assert.Equal(Constants.AppPage.Login, PageManager.Get.CurrentPage);
            Assert.False(LoginTools.isLogin);
        }

        [Fact]
        public void EmptyAccountFieldIsRefusedWithoutARequest()
        {
            Do("type Canvas/LoginPanel/TKLogin/IG_AP/input_password 123456");
            Do("click Canvas/LoginPanel/TKLogin/LoginBtn");

            Assert.Equal("账户名或密码不能为空", TextAt(Hint));
            // Posted returns "" for a path that received nothing. This proves the empty account
            // was refused on the client before any request was sent.
            Assert.Equal("", Posted("/tks/v1/login"));
        }

        [Fact]
        public void CloudLoginChecksTheCourseCardAndTheServerRefusesIt()
        {
            // The constructor already loaded App with IsYun false, which Harness resets for every
            // test. The scene is loaded again so that the TKYUNLogin panel is the one that gets
            // used.
            Constants.IsYun = true;
            Load("App");
            Do("type Canvas/LoginPanel/TKYUNLogin/_accountInputText stu01");
            Do("type Canvas/LoginPanel/TKYUNLogin/_passwordInputText 123456");
            Do("click Canvas/LoginPanel/TKYUNLogin/loginButtonImage");

            Assert.Contains("The course time of this account has run out.", TextAt("Canvas/LoginPanel/errorPopup/_infoText"));
            Assert.False(LoginTools.isLogin);
            Assert.Equal(Constants.AppPage.Login, PageManager.Get.CurrentPage);
        }

        [Fact]
        public void SmsLoginWithTheCodeTheServerSent()
        {
            Do("click Canvas/LoginPanel/TKLogin/select_P");
            Do("type Canvas/LoginPanel/TKLogin/IG_P/input_phone 13800000001");
            Do("click Canvas/LoginPanel/TKLogin/IG_P/GetSmsBtn");
            Assert.Equal("短信发送成功", TextAt(Hint));

            // The server writes the sent code to sms/<phone>.txt under DataDir; Trim drops a
            // trailing newline.
            var code = File.ReadAllText(Path.Combine(DataDir, "sms", "13800000001.txt")).Trim();
            Do("type Canvas/LoginPanel/TKLogin/IG_P/input_sms " + code);
            Do("click Canvas/LoginPanel/TKLogin/LoginBtn");

            Assert.True(FrameLoop.StepUntil(() => PageManager.Get.CurrentPage == Constants.AppPage.Loading, 20));
            Assert.Equal("stu01", Data.loginData.data.account);
            Assert.Equal("13800000001", GlobalDetection.Get.PhoneNumber);
        }

        [Fact]
        public void SmsLoginWithAWrongCodeShowsTheServersMessage()
        {
            Do("click Canvas/LoginPanel/TKLogin/select_P");
            Do("type Canvas/LoginPanel/TKLogin/IG_P/input_phone 13800000001");
            // GetSmsBtn is never clicked here, so 000000 is not a code the server sent.
            Do("type Canvas/LoginPanel/TKLogin/IG_P/input_sms 000000");
            Do("click Canvas/LoginPanel/TKLogin/LoginBtn");

            Assert.Equal("验证码错误", TextAt(Hint));
            Assert.False(LoginTools.isLogin);
        }
    }
}
