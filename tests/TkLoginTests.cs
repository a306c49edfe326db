// TK 版的登录页（登录、版本检查，注册，资源下载与数据初始化）。
using System.IO;
using TalnoRex;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the TK login page through its UI and checks the results. Covered cases: password and
    /// SMS login, wrong input, phone binding, forced update with APK download, registration with
    /// quick login, and resource loading when the version list or a bundle is missing. Each test
    /// loads the Login_Android scene, types and clicks through Do commands, and waits with
    /// FrameLoop.StepUntil. It then checks the scene, on-screen texts, PlayerPrefs, the saved files
    /// under Constants.SavePath, and the request bodies the server recorded through Posted.
    /// </summary>
    public class TkLoginTests : TkHarness
    {
        private const string Bar = "Canvas/LoginManager/LoginBar/";
        private const string Toast = "GlobalControl/LowHint/Text";

        [Fact]
        public void PasswordLoginRemembersTheAccountDownloadsTheResourcesAndOpensTheMainScreen()
        {
            Load("Login_Android");
            Do("frames 15");
            Do("type " + Bar + "Account stu01");
            Do("type " + Bar + "PassWordObj/PassWord 123456");
            Do("click " + Bar + "SavePass");
            Do("click " + Bar + "LoginBtn");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Main_Android" && Shown("Canvas/ReviewBar"), 100));

            // SavePass makes the app keep both account and password in PlayerPrefs; reloading the
            // page must fill the password back in.
            Assert.Equal("stu01", PlayerPrefs.GetString("account"));
            Assert.Equal("123456", PlayerPrefs.GetString("password"));
            // The password is sent as Tools.UserMd5 of the typed text, not as plain text.
            Assert.Contains("\"password\":\"" + Tools.UserMd5("123456") + "\"", Posted("/tks/v1/login"));
            // A successful login reports student state "12"; logout reports "13" in the
            // main-screen tests.
            Assert.Contains("\"code\":\"12\"", Posted("/tks/v1/student_state"));
            Assert.Contains("stu01", Posted("/tks/v1/is_login"));
            // Login downloads these three bundles and saves the server's version list beside them.
            foreach (var ab in new[] { "word", "book", "masterpdata" }) Assert.True(File.Exists(Path.Combine(Constants.SavePath, ab + ".ab")));
            Assert.Contains("masterpdata", File.ReadAllText(Path.Combine(Constants.SavePath, "VersionData.json")));
            Assert.Equal("Tom", TextAt("Canvas/MainManager/UserName"));

            // 下次打开：记住的账号密码已填好
            Load("Login_Android");
            Assert.Equal("123456", Player.Host.FindPath(Bar + "PassWordObj/PassWord").GetComponent<UnityEngine.UI.InputField>().text);
        }

        [Fact]
        public void WrongPasswordOrEmptyFieldsShowTheAppsMessageAndStayOnTheLoginPage()
        {
            Load("Login_Android");
            Do("type " + Bar + "Account stu01");
            Do("type " + Bar + "PassWordObj/PassWord 654321");
            Do("click " + Bar + "LoginBtn");
            Do("frames 2");
            Assert.Equal("账号或密码错误", TextAt(Toast));

            // Typing with no text clears the field, so this checks that empty account and password
            // give the same message as a wrong password.
            Do("type " + Bar + "Account");
            Do("type " + Bar + "PassWordObj/PassWord");
            Do("click " + Bar + "LoginBtn");
            Do("frames 2");
            Assert.Equal("账号或密码错误", TextAt(Toast));
            Assert.False(LoginManager.IsLogin);
            Assert.Equal("Login_Android", Scene);
        }

        [Fact]
        public void SmsLoginWithTheCodeTheServerSent()
        {
            Load("Login_Android");
            // Switches the account field to phone input, so the same field first takes the phone
            // number and then the code.
            Do("click " + Bar + "PhoneLoginBtn");
            Assert.Equal("请输入手机号", TextAt(Bar + "Account/Hint_account"));
            Do("type " + Bar + "Account 13800000001");
            Do("click " + Bar + "LoginBtn");
            Do("frames 2");
            Assert.Equal("短信发送成功", TextAt(Toast));
            // The hint shows the first four digits of the number and masks the other seven with X.
            Assert.Equal("验证码已发送至：<color=#FDC044>1380XXXXXXX</color>", TextAt(Bar + "ChangeHint/Hint_change"));

            // The server writes the code it sent into sms/<phone>.txt; that code is typed into the
            // account field and sent with a second click.
            Do("type " + Bar + "Account " + File.ReadAllText(Path.Combine(DataDir, "sms", "13800000001.txt")).Trim());
            Do("click " + Bar + "LoginBtn");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Main_Android", 100));
            Assert.Equal("13800000001", TKData.Instance.phoneNumber);
        }

        [Fact]
        public void AnAccountWithoutAPhoneIsAskedToBindOne()
        {
            // A user with an empty phone must land on the phone-binding panel before any resource
            // loading starts.
            Write("users.json", "[{\"account\":\"stu02\",\"password\":\"123456\",\"phone\":\"\"}]");
            Load("Login_Android");
            Do("type " + Bar + "Account stu02");
            Do("type " + Bar + "PassWordObj/PassWord 123456");
            Do("click " + Bar + "LoginBtn");
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/LoginManager/ChangePhone"), 20));
            Assert.False(Shown("Canvas/LoginManager/LoadingBar"));
        }

        [Fact]
        public void AnOldVersionMustUpdateAndDownloadsTheApk()
        {
            // 1.2.10 比 1.3.0 旧：去掉点号比大小（1210 > 130）会放过它
            Application.version = "1.2.10";
            // Both download folders get an APK, so the download succeeds whichever folder the app
            // picks.
            Write("tks/v1/version.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"new_ver\":\"1.3.0\",\"last_ver\":\"1.3.0\"}}");
            Write("TalnoRex/DownLoad64/update.apk", "apk");
            Write("TalnoRex/DownLoad/update.apk", "apk");
            Load("Login_Android");
            Do("frames 15");

            Assert.Equal("需要更新版本才能使用！", TextAt("Canvas/ADVerManager/Bar/Hint"));
            // A required update hides the cancel button, so the user cannot go on without
            // updating.
            Assert.False(Shown("Canvas/ADVerManager/Bar/CancelBtn"));
            Do("click Canvas/ADVerManager/Bar/YesBtn");
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/ADVerManager/DownBar/IntallBtn"), 20));
            Assert.Equal("下载已完成,是否安装", TextAt("Canvas/ADVerManager/DownBar/down_Hint"));
            // The downloaded APK is saved as update.apk under persistentDataPath.
            Assert.Equal("apk", File.ReadAllText(Path.Combine(Application.persistentDataPath, "update.apk")));
            Do("click Canvas/ADVerManager/DownBar/IntallBtn");
            // 没有应用商店（不是 Android）：提示去下载
            Do("click Canvas/ADVerManager/Bar/StoreBtn");
            Assert.True(Shown("Canvas/ADVerManager/goAppStoreObj"));
        }

        [Fact]
        public void RegisterChecksTheFormThenTheCodeAndQuickLoginOpensTheMainScreen()
        {
            const string R = "Canvas/RegisterManager/";
            Load("Login_Android");
            Do("click " + Bar + "RegisterBtn");
            // Submitting the empty form fails first on the phone number.
            Do("click " + R + "RegisterBtn");
            Assert.Equal("手机号填写错误", TextAt(R + "HintShow/Hint_Tex"));
            foreach (var (f, v) in new[] { ("in_phone", "13900000002"), ("in_sms", "111111"), ("in_name", "Amy"), ("in_password", "abc123"), ("in_again", "abc124") })
                Do("type " + R + f + " " + v);
            Do("click " + R + "RegisterBtn");
            Assert.Equal("密码确认填写不一致", TextAt(R + "HintShow/Hint_Tex"));

            Do("type " + R + "in_again abc123");
            // The form is now valid, but no code file exists for this phone yet, so the code check
            // fails.
            Do("click " + R + "RegisterBtn");
            Do("frames 2");
            Assert.Equal("手机验证码错误", TextAt(R + "HintShow/Hint_Tex"));

            Write("sms/13900000002.txt", "111111");
            Do("click " + R + "RegisterBtn");
            Do("frames 2");
            Assert.Equal("注册成功", TextAt(R + "HintShow/Hint_Tex"));
            // Registration adds the new phone to users.json and closes the register panel.
            Assert.Contains("13900000002", File.ReadAllText(Path.Combine(DataDir, "users.json")));
            Assert.False(Shown("Canvas/RegisterManager"));

            Do("click " + Bar + "RegisterBtn");
            // Quick login takes only an account name in tex_account and still reaches the main
            // screen.
            Do("type " + R + "tex_account stu01");
            Do("click " + R + "LoginBtn");
            Assert.True(FrameLoop.StepUntil(() => Scene == "Main_Android", 100));
        }

        [Fact]
        public void LoadingGoesOnWhenTheServersVersionListLacksAPackage()
        {
            // The version list names only word and book; masterpdata is still downloaded.
            Write("download/android/VersionData.json", "{\"versions\":[{\"name\":\"word\",\"version\":\"1\"},{\"name\":\"book\",\"version\":\"1\"}]}");
            LogInToMain();
            Assert.True(File.Exists(Path.Combine(Constants.SavePath, "masterpdata.ab")));
        }

        [Fact]
        public void LoadingWaitsForABundleMissingOnTheServerAndGoesOnOnceItIsThere()
        {
            var ab = Path.Combine(DataDir, "download/android/masterpdata.ab");
            // The bundle is moved away, not deleted, so it can be put back later in the same test.
            File.Move(ab, ab + ".later");
            Load("Login_Android");
            Do("frames 15");
            Do("type " + Bar + "Account stu01");
            Do("type " + Bar + "PassWordObj/PassWord 123456");
            Do("click " + Bar + "LoginBtn");
            Assert.True(FrameLoop.StepUntil(() => Shown("Canvas/LoginManager/LoadingBar"), 20));
            // While the bundle is missing, the loading bar stays up and the scene stays on the
            // login page.
            Do("frames 30");
            Assert.Equal("Login_Android", Scene);

            File.Move(ab + ".later", ab);
            // Once the file is back, loading resumes by itself and reaches the main screen without
            // another login.
            Assert.True(FrameLoop.StepUntil(() => Scene == "Main_Android" && Shown("Canvas/ReviewBar"), 100));
            Assert.True(File.Exists(Path.Combine(Constants.SavePath, "masterpdata.ab")));
        }
    }
}
