// 替身：应用服务器替身的监听与请求解析（HttpListener，只听 127.0.0.1；见 README.md）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    /// <summary>Starts the stand-in server, also in-process (for tests).</summary>
    public static class ServerHost
    {
        /// <summary>Listens on http://127.0.0.1:PORT/ (port 0: a free port) until disposed.
        /// Each request is logged as one line to <paramref name="log"/> (default: stdout).</summary>
        public static RunningServer Start(string dataDir, int port = 0, TextWriter log = null)
        {
            string dir = Path.GetFullPath(dataDir);
            if (!Directory.Exists(dir)) throw new DirectoryNotFoundException("data folder not found: " + dir);
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            return new RunningServer(dir, port, log ?? Console.Out);
        }
    }

    /// <summary>A running server; Dispose stops it.</summary>
    public sealed class RunningServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly TextWriter log;
        public string DataDir { get; }
        public int Port { get; }
        /// <summary>e.g. http://127.0.0.1:8080 (no trailing slash, as UNITY_WEB_BASE wants it).</summary>
        public string BaseUrl => "http://127.0.0.1:" + Port;

        internal RunningServer(string dataDir, int port, TextWriter log)
        {
            DataDir = dataDir;
            Port = port;
            this.log = TextWriter.Synchronized(log);
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "stub-server" }.Start();
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
        }

        internal void Log(string line) { log.WriteLine(line); log.Flush(); }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; } // stopped
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            string method = ctx.Request.HttpMethod, path = ctx.Request.Url.AbsolutePath;
            StubResponse resp;
            try
            {
                var req = StubRequest.Read(ctx.Request, DataDir);
                path = req.Path;
                if (req.HasBody) PostLog.Append(DataDir, req);
                resp = Routes.Handle(req, this);
            }
            catch (Exception e)
            {
                resp = StubResponse.Json(new JObject { ["code"] = 500, ["msg"] = e.Message }, 500);
            }
            try
            {
                resp.WriteTo(ctx.Response, method == "HEAD");
                Log(method + " " + path + " " + resp.Status);
            }
            catch (Exception e)
            {
                Log(method + " " + path + " " + resp.Status + " (client gone: " + e.GetType().Name + ")");
            }
            finally
            {
                try { ctx.Response.Close(); } catch (Exception) { }
            }
        }
    }

    /// <summary>A request as the handlers see it.</summary>
    public sealed class StubRequest
    {
        public string Method, Path;                // Path: unescaped, single slashes, no trailing '/'
        public Dictionary<string, string> Query = new Dictionary<string, string>();
        public Dictionary<string, string> Form;    // urlencoded or multipart fields, else null
        public Dictionary<string, string> Files;   // multipart file field -> saved path (relative to DATA)
        public string Body;                        // the body text when it is not a form
        public bool HasBody;                       // POST/PUT/PATCH
        /// <summary>Query, JSON body and form fields together (case-insensitive names).</summary>
        public Dictionary<string, string> Fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Field(string name) => Fields.TryGetValue(name, out var v) && v.Trim() != "" ? v.Trim() : null;

        internal static StubRequest Read(HttpListenerRequest hr, string dataDir)
        {
            var r = new StubRequest { Method = hr.HttpMethod };
            string p = Regex.Replace(Uri.UnescapeDataString(hr.Url.AbsolutePath), "/{2,}", "/");
            r.Path = p.Length > 1 ? p.TrimEnd('/') : "/";
            r.Query = ParseUrlEncoded(hr.Url.Query.TrimStart('?'));
            foreach (var kv in r.Query) r.Fields[kv.Key] = kv.Value;
            r.HasBody = r.Method == "POST" || r.Method == "PUT" || r.Method == "PATCH";
            if (!r.HasBody && !hr.HasEntityBody) return r;

            byte[] body;
            using (var ms = new MemoryStream()) { hr.InputStream.CopyTo(ms); body = ms.ToArray(); }
            string type = (hr.ContentType ?? "").ToLowerInvariant();
            if (type.StartsWith("application/x-www-form-urlencoded"))
                r.Form = ParseUrlEncoded(Encoding.UTF8.GetString(body));
            else if (type.StartsWith("multipart/form-data"))
                ParseMultipart(r, body, hr.ContentType, dataDir);
            else
            {
                r.Body = Encoding.UTF8.GetString(body);
                if (r.Body.TrimStart().StartsWith("{"))
                    try
                    {
                        foreach (var prop in JsonConvert.DeserializeObject<JObject>(r.Body, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }).Properties())
                            if (prop.Value is JValue v && v.Value != null) r.Fields[prop.Name] = Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (JsonException) { }
            }
            if (r.Form != null) foreach (var kv in r.Form) r.Fields[kv.Key] = kv.Value;
            return r;
        }

        static Dictionary<string, string> ParseUrlEncoded(string s)
        {
            var d = new Dictionary<string, string>();
            foreach (string pair in s.Split('&'))
            {
                if (pair == "") continue;
                int eq = pair.IndexOf('=');
                string k = eq < 0 ? pair : pair.Substring(0, eq), v = eq < 0 ? "" : pair.Substring(eq + 1);
                d[Decode(k)] = Decode(v);
            }
            return d;
        }

        static string Decode(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        // multipart/form-data: text parts go to Form, file parts are saved under posted/files/.
        static void ParseMultipart(StubRequest r, byte[] body, string contentType, string dataDir)
        {
            r.Form = new Dictionary<string, string>();
            r.Files = new Dictionary<string, string>();
            var bm = Regex.Match(contentType, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
            if (!bm.Success) return;
            byte[] delim = Encoding.ASCII.GetBytes("--" + bm.Groups[1].Value);
            int pos = IndexOf(body, delim, 0);
            while (pos >= 0)
            {
                int start = pos + delim.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break; // closing delimiter
                int next = IndexOf(body, delim, start);
                if (next < 0) break;
                int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headEnd < 0 || headEnd > next) { pos = next; continue; }
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                int dataStart = headEnd + 4, dataEnd = next - 2; // part data ends with CRLF before the delimiter
                if (dataEnd < dataStart) dataEnd = dataStart;
                string name = Regex.Match(head, "[;\\s]name=\"([^\"]*)\"", RegexOptions.IgnoreCase).Groups[1].Value;
                var fm = Regex.Match(head, "filename=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                if (fm.Success)
                {
                    string rel = "posted/files/" + DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Guid.NewGuid().ToString("N").Substring(0, 6)
                                 + "-" + PostLog.SafeName(System.IO.Path.GetFileName(fm.Groups[1].Value));
                    string full = System.IO.Path.Combine(dataDir, rel);
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(full));
                    using (var f = File.Create(full)) f.Write(body, dataStart, dataEnd - dataStart);
                    r.Files[name] = rel;
                }
                else r.Form[name] = Encoding.UTF8.GetString(body, dataStart, dataEnd - dataStart);
                pos = next;
            }
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }
    }

    /// <summary>An answer: JSON text, bytes, or a file streamed as is.</summary>
    public sealed class StubResponse
    {
        public int Status = 200;
        public string ContentType = "application/json; charset=utf-8";
        public byte[] Bytes;
        public string FilePath;

        /// <summary>One line of JSON, no trailing newline (the app parses the last line).</summary>
        public static StubResponse Json(JToken j, int status = 200) =>
            new StubResponse { Status = status, Bytes = Encoding.UTF8.GetBytes(j.ToString(Formatting.None)) };

        internal void WriteTo(HttpListenerResponse hr, bool headOnly)
        {
            hr.StatusCode = Status;
            hr.ContentType = ContentType;
            if (FilePath != null)
                using (var f = new FileStream(FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    hr.ContentLength64 = f.Length;
                    if (!headOnly) f.CopyTo(hr.OutputStream, 1 << 16);
                }
            else
            {
                hr.ContentLength64 = Bytes.Length;
                if (!headOnly) hr.OutputStream.Write(Bytes, 0, Bytes.Length);
            }
        }
    }

    /// <summary>Keeps every POST/PUT as one JSON line in posted/_a_b_c.jsonl.</summary>
    public static class PostLog
    {
        static readonly object gate = new object();

        public static string SafeName(string s) => Regex.Replace(s ?? "", "[^A-Za-z0-9_.@+-]", "_");

        public static string FileFor(string dataDir, string path) =>
            System.IO.Path.Combine(dataDir, "posted", SafeName(path.Replace('/', '_')) + ".jsonl");

        internal static void Append(string dataDir, StubRequest r)
        {
            var line = new JObject
            {
                ["time"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffzzz"),
                ["method"] = r.Method,
                ["path"] = r.Path,
                ["query"] = JObject.FromObject(r.Query),
            };
            if (r.Form != null) line["form"] = JObject.FromObject(r.Form);
            else line["body"] = r.Body ?? "";
            if (r.Files != null && r.Files.Count > 0) line["files"] = JObject.FromObject(r.Files);
            string file = FileFor(dataDir, r.Path);
            lock (gate)
            {
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
                File.AppendAllText(file, line.ToString(Formatting.None) + "\n", new UTF8Encoding(false));
            }
        }
    }
}
