// 带服务器替身的测试：每个测试在根文件夹下建一个数据文件夹，在本机启动服务器替身，UNITY_WEB_BASE 指向它。
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using StubServer;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Base for the stub-server tests. Files written later, by a subclass constructor or in the
    /// middle of a test, also change what the server answers, and the tests depend on this
    /// (ipa_scores is rewritten during a run). Dispose clears the cards before stopping the server.
    /// </summary>
    public abstract class ServerHarness : Harness
    {
        /// <summary>
        /// The data folder is separate for each test, because Root belongs to a single test.
        /// </summary>
        protected readonly string DataDir;
        private readonly RunningServer server;

        protected ServerHarness()
        {
            DataDir = Path.Combine(Root, "server");
            // The one account here matches what LogIn types.
            Write("users.json", "[{\"account\":\"stu01\",\"password\":\"123456\",\"phone\":\"13800000001\"}]");
            Write("login/stu01.json", "{\"account\":\"stu01\",\"username\":\"Tom\",\"phone\":\"13800000001\",\"avatar\":\"\",\"authsoft\":\"3\"," +
                                      "\"card\":[{\"id\":\"TKAIYUN\",\"endtime\":\"1893456000\",\"timeleft\":\"360000\"}]}");
            // Subclasses can overwrite this minimal student record with a fuller one.
            Write("tks/v1/student_data/stu01.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"account\":\"stu01\"}}");
            Write("tks/v1/login_code.json", "{\"code\":200,\"data\":{\"code\":4321}}");
            Write("tks/v1/student_state.json", "{\"code\":200}");
            Write("tks/v1/is_login.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"login\":true}}");
            // A null BookID is the state of a freshly started app in which no book has been chosen
            // yet.
            Data.BookID = null;   // 新开的程序：还没选过书
            // Port 0 lets the system pick a free port, and BaseUrl reports the address the app
            // must call.
            server = ServerHost.Start(DataDir, 0, TextWriter.Null);
            Environment.SetEnvironmentVariable("UNITY_WEB_BASE", server.BaseUrl);
        }

        protected void Write(string path, string text)
        {
            // Paths are relative to DataDir, and missing folders are created first.
            var full = Path.Combine(DataDir, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, text);
        }

        /// <summary>在数据文件夹里做一个 zip（包文件 .ab 也是 zip），条目名 → 内容；名字以 / 结尾的是文件夹。</summary>
        protected void Zip(string path, params (string name, string text)[] entries)
        {
            var full = Path.Combine(DataDir, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            // The archive is written out in full and the file is closed when the using block
            // disposes it.
            using (var zip = new ZipArchive(File.Create(full), ZipArchiveMode.Create))
                foreach (var e in entries)
                {
                    var entry = zip.CreateEntry(e.name);
                    // An entry whose name ends in "/" gets no data stream, so it stays an empty
                    // folder entry.
                    if (!e.name.EndsWith("/"))
                        using (var w = new StreamWriter(entry.Open())) w.Write(e.text);
                }
        }

        /// <summary>服务器替身收到的某个路径的表单（posted/*.jsonl），没有则为空串。</summary>
        protected string Posted(string path)
        {
            // Slashes become underscores, so "/tks/v1/logout" is read from
            // posted/_tks_v1_logout.jsonl.
            var f = Path.Combine(DataDir, "posted", path.Replace('/', '_') + ".jsonl");
            return File.Exists(f) ? File.ReadAllText(f) : "";
        }

        protected void LogIn()
        {
            // The account and password are the ones in users.json.
            Do("type Canvas/LoginPanel/TKLogin/IG_AP/input_account stu01");
            Do("type Canvas/LoginPanel/TKLogin/IG_AP/input_password 123456");
            Do("click Canvas/LoginPanel/TKLogin/LoginBtn");
        }

        /// <summary>课程卡检查通过后的状态：这些卡有效期到明年（服务器替身从不给出有效的卡）。</summary>
        internal static void CardsPassed(params string[] ids)
        {
            // Every card gets an end time one year from now as Unix seconds in a string, so none
            // of them is expired.
            var cards = new List<LoginData.DataObj.CardObj>();
            foreach (var id in ids)
                cards.Add(new LoginData.DataObj.CardObj { id = id, timeleft = "3600", endtime = ((DateTimeOffset)DateTime.Now.AddYears(1)).ToUnixTimeSeconds().ToString() });
            TKCardManager.Instance.SetData(cards);
        }

        /// <summary>
        /// Same check as Shown in SchoolPagesHarness; a missing object gives false.
        /// </summary>
        private static bool On(string path) => Player.Host.FindPath(path)?.activeInHierarchy == true;

        /// <summary>教材页上有这个单元块的书架（TKA 的单元：版本选择里选第一个版本 TK English A），返回块的路径。</summary>
        protected static string BookPage(string unit)
        {
            // A unit name starting with "TKA" is looked up on the TKA shelf and any other on the
            // A1 shelf, e.g. "TKA11" → "Canvas/ExerPanel/TKAPanls/TKA11".
            var tile = "Canvas/ExerPanel/" + (unit.StartsWith("TKA") ? "TKAPanls/" : "A1Panls/") + unit;
            Do("click Canvas/AppMain/mainGroup/BottonBar/bookBtnRect/Button");
            // If the tile is hidden, the shelf of a different version is showing, so the first
            // item of the version list is picked.
            if (!On(tile))
            {
                Do("click Canvas/ExerPanel/VersionButton");
                Do("click Canvas/VersionPanel/versionSV/SimpleListItem(Clone)");
            }
            return tile;
        }

        /// <summary>课程卡检查通过后，学生在教材页点单元块打开单元（第一次先下载单元包），进 Prepare。</summary>
        protected static void OpenUnit(string unit)
        {
            CardsPassed("TKAI");
            Open(BookPage(unit), "Prepare");
        }

        /// <summary>课程卡检查通过后，学生在词典页点字母（第一次先下载），进关卡图 DictionaryMap。</summary>
        protected static void OpenLetter(string letter)
        {
            CardsPassed("TKAI");
            Do("click Canvas/AppMain/mainGroup/BottonBar/wordBtnRect/Button");
            Open("Canvas/DictionaryPanel/" + letter, "DictionaryMap");
        }

        private static void Open(string tile, string scene)
        {
            // A unit or letter that has not been downloaded is clicked once to download it, and
            // the download panel is closed when its button appears; the second click then opens
            // it.
            if (On(tile + "/DownLoadImage(Clone)/DownLoadButton"))
            {
                Do("click " + tile);
                Assert.True(FrameLoop.StepUntil(() => On("Canvas/PageManager/DownloadImage/button"), 30));
                Do("click Canvas/PageManager/DownloadImage/button");
            }
            Do("click " + tile);
            // Waits up to 30 frames for the target scene, then one frame more.
            Assert.True(FrameLoop.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == scene, 30));
            FrameLoop.Step();
        }

        /// <summary>
        /// The cards are cleared before the server stops, so the next test starts with locked
        /// tiles.
        /// </summary>
        public override void Dispose()
        {
            TKCardManager.Instance.SetData(null);
            server.Dispose();
            base.Dispose();
        }
    }
}
