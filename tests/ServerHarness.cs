// 带服务器替身的测试：每个测试在根文件夹下建一个数据文件夹，在本机启动服务器替身，UNITY_WEB_BASE 指向它。
using System;
using System.IO;
using System.IO.Compression;
using StubServer;

namespace Tests
{
    public abstract class ServerHarness : Harness
    {
        protected readonly string DataDir;
        private readonly RunningServer server;

        protected ServerHarness()
        {
            DataDir = Path.Combine(Root, "server");
            Write("users.json", "[{\"account\":\"stu01\",\"password\":\"123456\",\"phone\":\"13800000001\"}]");
            Write("login/stu01.json", "{\"account\":\"stu01\",\"username\":\"Tom\",\"phone\":\"13800000001\",\"avatar\":\"\",\"authsoft\":\"3\"," +
                                      "\"card\":[{\"id\":\"TKAIYUN\",\"endtime\":\"1893456000\",\"timeleft\":\"360000\"}]}");
            Write("tks/v1/student_data/stu01.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"account\":\"stu01\"}}");
            Write("tks/v1/login_code.json", "{\"code\":200,\"data\":{\"code\":4321}}");
            Write("tks/v1/student_state.json", "{\"code\":200}");
            Write("tks/v1/is_login.json", "{\"errorinfo\":{\"errorid\":1},\"data\":{\"login\":true}}");
            server = ServerHost.Start(DataDir, 0, TextWriter.Null);
            Environment.SetEnvironmentVariable("UNITY_WEB_BASE", server.BaseUrl);
        }

        protected void Write(string path, string text)
        {
            var full = Path.Combine(DataDir, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllText(full, text);
        }

        /// <summary>在数据文件夹里做一个 zip（包文件 .ab 也是 zip），条目名 → 内容；名字以 / 结尾的是文件夹。</summary>
        protected void Zip(string path, params (string name, string text)[] entries)
        {
            var full = Path.Combine(DataDir, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            using (var zip = new ZipArchive(File.Create(full), ZipArchiveMode.Create))
                foreach (var e in entries)
                {
                    var entry = zip.CreateEntry(e.name);
                    if (!e.name.EndsWith("/"))
                        using (var w = new StreamWriter(entry.Open())) w.Write(e.text);
                }
        }

        /// <summary>服务器替身收到的某个路径的表单（posted/*.jsonl），没有则为空串。</summary>
        protected string Posted(string path)
        {
            var f = Path.Combine(DataDir, "posted", path.Replace('/', '_') + ".jsonl");
            return File.Exists(f) ? File.ReadAllText(f) : "";
        }

        protected void LogIn()
        {
            Do("type Canvas/LoginPanel/TKLogin/IG_AP/input_account stu01");
            Do("type Canvas/LoginPanel/TKLogin/IG_AP/input_password 123456");
            Do("click Canvas/LoginPanel/TKLogin/LoginBtn");
        }

        public override void Dispose()
        {
            server.Dispose();
            base.Dispose();
        }
    }
}
