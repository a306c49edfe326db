// 替身：应用服务器替身的路径表与应答（登录、短信、激活、文件；课程卡一律拒绝）。
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StubServer
{
    public static class Routes
    {
        /// <summary>The special paths (more can be added by DATA/routes.json). Every other path is answered from files.</summary>
        public static readonly IReadOnlyDictionary<string, string> Special = new Dictionary<string, string>
        {
            ["/tks/v1/login"] = "login",               // safekey, timestamp, account, password (md5 hex), deviceid
            ["/tks/v1/speedy_login"] = "speedy_login", // safekey, timestamp, account, deviceid
            ["/tks/v1/login_sms"] = "login_sms",       // safekey, timestamp, phone, code, deviceid
            ["/tks/v1/send_sms"] = "send_sms",         // safekey, timestamp, phone
            ["/tks/v1/check_sms"] = "check_sms",       // phone, code
            ["/tks/v1/activate"] = "activate",         // always refused
            ["/tks/v1/register"] = "register",         // safekey, timestamp, phone, code, name, engname, password
        };

        /// <summary>What the app saves comes back: a post to `post` with the field `field` changes the account's answer of `read`
        /// (read/ACCOUNT.json; a new account's starts from the shared read.json) the way `keep` says.</summary>
        static readonly (string post, string field, string read, Action<JObject, StubRequest> keep)[] Saves =
        {
            ("/tks/v1/setting", "setting", "/tks/v1/setting", (a, r) => Merge(a, Parse(r.Field("setting")))), // data: the posted values
            ("/tks/v1/set_today_task", "task", "/tks/v1/today_task", (a, r) => Merge(a, Parse(r.Field("task")))), // data: the posted task list
            ("/tks/v1/save_paster_data", "data", "/tks/v1/paster_data", (a, r) => Merge(a, Parse(r.Field("data")))), // data: the posted stickers
            ("/tks/v1/update_interactive_classes", "classID", "/tks/v1/interactive_classes", KeepClass), // data.classes: the posted class
            ("/tks/v1/task_data", "task", "/tks/v1/history", (a, r) => Merge(a, new JArray(HistoryEntry(r)), MergeArrayHandling.Concat)), // data: + the study
        };

        const int SmsResendSeconds = 120;
        static readonly object smsGate = new object();

        internal static StubResponse Handle(StubRequest r, RunningServer server)
        {
            string data = server.DataDir;
            switch (KindOf(r.Path, data))
            {
                case null: if (r.HasBody) Keep(r, server); return ServeFile(r, data);
                case "login": return Login(r, data, needPassword: true);
                case "speedy_login": return Login(r, data, needPassword: false);
                case "login_sms": return LoginSms(r, data);
                case "send_sms": return SendSms(r, server);
                case "check_sms": return CodeMatches(data, r.Field("phone"), r.Field("code")) ? Error(1, "success") : Error(31, "验证码错误");
                case "activate": return Error(21, "序列号错误"); // licence rule: activation never succeeds
                case "register": return Register(r, data);
                case string other: throw new InvalidDataException("routes.json: unknown kind '" + other + "'");
                default: throw new InvalidOperationException();
            }
        }

        static string KindOf(string path, string data)
        {
            string file = Path.Combine(data, "routes.json");
            if (File.Exists(file))
                foreach (var p in ((JObject)ReadJson(file)).Properties())
                    if (string.Equals(p.Name.TrimEnd('/'), path, StringComparison.OrdinalIgnoreCase)) return (string)p.Value;
            return Special.FirstOrDefault(kv => string.Equals(kv.Key, path, StringComparison.OrdinalIgnoreCase)).Value;
        }

        public static StubResponse Error(int id, string msg) =>
            StubResponse.Json(new JObject { ["errorinfo"] = new JObject { ["errorid"] = id, ["error"] = msg } });

        // ---- login ----

        static StubResponse Login(StubRequest r, string data, bool needPassword)
        {
            if (r.Field("safekey") == null || r.Field("timestamp") == null) return Error(11, "safekey or timestamp missing");
            var user = FindUser(data, "account", r.Field("account"));
            if (user == null) return Error(21, "Invalid Username or password");
            if (needPassword)
            {
                string given = r.Field("password"), stored = (string)user["password"] ?? "";
                bool ok = given != null && (given == stored || string.Equals(given, Md5Hex(stored), StringComparison.OrdinalIgnoreCase));
                if (!ok) return Error(21, "Invalid Username or password");
            }
            return LoginAnswer(user, data);
        }

        static StubResponse LoginAnswer(JObject user, string data)
        {
            string account = (string)user["account"];
            string file = Path.Combine(data, "login", PostLog.SafeName(account) + ".json");
            JObject d;
            if (File.Exists(file)) d = (JObject)ReadJson(file);
            else { d = (JObject)user.DeepClone(); d.Remove("password"); }
            if (d["account"] == null) d["account"] = account;
            LicenceRule.Apply(d);
            return StubResponse.Json(new JObject { ["errorinfo"] = new JObject { ["errorid"] = 1, ["error"] = "success" }, ["data"] = d });
        }

        static JObject FindUser(string data, string key, string value)
        {
            string file = Path.Combine(data, "users.json");
            if (value == null || !File.Exists(file)) return null;
            return ((JArray)ReadJson(file)).OfType<JObject>()
                         .FirstOrDefault(u => ((string)u[key] ?? "").Trim() == value);
        }

        static string Md5Hex(string s)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
        }

        // ---- SMS ----

        static string SmsFile(string data, string phone) => Path.Combine(data, "sms", PostLog.SafeName(phone) + ".txt");

        static StubResponse SendSms(StubRequest r, RunningServer server)
        {
            if (r.Field("safekey") == null || r.Field("timestamp") == null) return Error(11, "safekey or timestamp missing");
            string phone = r.Field("phone")?.Trim();   // an SMS service sends to any phone (a new one registers with the code)
            if (string.IsNullOrEmpty(phone)) return Error(2, "phone needed");
            string file = SmsFile(server.DataDir, phone);
            lock (smsGate)
            {
                if (File.Exists(file) && (DateTime.UtcNow - File.GetLastWriteTimeUtc(file)).TotalSeconds < SmsResendSeconds)
                    return Error(21, "验证码发送过于频繁，请稍后再试");
                var bytes = new byte[4];
                using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
                string code = (100000 + BitConverter.ToUInt32(bytes, 0) % 900000).ToString();
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, code);
                server.Log("sms to " + phone + ": " + code + "  (kept in " + file + ")");
            }
            return Error(1, "success");
        }

        static bool CodeMatches(string data, string phone, string code)
        {
            if (phone == null || code == null) return false;
            string file = SmsFile(data, phone);
            lock (smsGate) return File.Exists(file) && File.ReadAllText(file).Trim() == code;
        }

        static StubResponse LoginSms(StubRequest r, string data)
        {
            if (r.Field("safekey") == null || r.Field("timestamp") == null) return Error(11, "safekey or timestamp missing");
            var user = FindUser(data, "phone", r.Field("phone"));
            if (user == null) return Error(21, "Invalid Username or password");
            if (!CodeMatches(data, ((string)user["phone"]).Trim(), r.Field("code"))) return Error(31, "验证码错误");
            return LoginAnswer(user, data);
        }

        // ---- register ----

        static readonly object usersGate = new object();

        /// <summary>A new user (account = phone) if the phone is not taken and the SMS code kept for it matches; the card list stays empty.</summary>
        static StubResponse Register(StubRequest r, string data)
        {
            if (r.Field("safekey") == null || r.Field("timestamp") == null) return Error(11, "safekey or timestamp missing");
            string phone = r.Field("phone"), password = r.Field("password"), name = r.Field("name");
            if (string.IsNullOrEmpty(phone) || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(name)) return Error(2, "phone, name and password needed");
            lock (usersGate)
            {
                if (FindUser(data, "phone", phone) != null || FindUser(data, "account", phone) != null) return Error(13, "phone already registered");
                if (!CodeMatches(data, phone, r.Field("code"))) return Error(21, "验证码错误");
                string file = Path.Combine(data, "users.json");
                var users = File.Exists(file) ? (JArray)ReadJson(file) : new JArray();
                users.Add(new JObject { ["account"] = phone, ["password"] = password, ["phone"] = phone, ["username"] = name, ["engname"] = r.Field("engname") ?? "", ["card"] = new JArray() });
                File.WriteAllText(file, users.ToString(Formatting.Indented));
            }
            return Error(1, "success");
        }

        // ---- saves ----

        static readonly object savesGate = new object();

        static void Keep(StubRequest r, RunningServer server)
        {
            string who = AccountOf(r);   // the same account file that its read is answered from
            if (who == null) return;
            foreach (var s in Saves.Where(s => string.Equals(s.post, r.Path, StringComparison.OrdinalIgnoreCase) && r.Field(s.field) != null))
                lock (savesGate)
                    try
                    {
                        string own = Path.Combine(server.DataDir, s.read.Trim('/'), who + ".json"), shared = Path.Combine(server.DataDir, s.read.Trim('/') + ".json");
                        var answer = (JObject)ReadJson(File.Exists(own) ? own : shared);
                        s.keep(answer, r);
                        Directory.CreateDirectory(Path.GetDirectoryName(own));
                        File.WriteAllText(own, answer.ToString(Formatting.None));
                    }
                    catch (Exception e) { server.Log("not kept (" + s.read + " of '" + who + "'): " + e.Message); }
        }

        static void Merge(JObject answer, JToken data, MergeArrayHandling arrays = MergeArrayHandling.Replace) =>
            answer.Merge(new JObject { ["data"] = data }, new JsonMergeSettings { MergeArrayHandling = arrays });

        /// <summary>The posted class (WebData.UpdateInteractiveClasses) in the place of the one with its classID.</summary>
        static void KeepClass(JObject answer, StubRequest r)
        {
            var c = new JObject();
            foreach (string k in new[] { "classID", "bookID", "unitID", "beginTime", "endTime", "schedule" }) c[k] = r.Fields[k];
            foreach (string k in new[] { "starMax", "starCount", "isEnd", "schedulePer" }) c[k] = Parse(r.Fields[k]); // int, bool, float, as read
            var classes = (JArray)answer["data"]["classes"];
            var old = classes.FirstOrDefault(o => (string)o["classID"] == (string)c["classID"]);
            if (old != null) old.Replace(c); else classes.Add(c);
        }

        /// <summary>The posted study (TaskUpData) in the names of a history entry (HisDataItem).</summary>
        static JObject HistoryEntry(StubRequest r)
        {
            var t = (JObject)Parse(r.Field("task"));
            return new JObject { ["account"] = r.Field("account"), ["textbook"] = t["book"], ["level"] = t["level"], ["unit"] = t["unit"], ["score"] = t["score"],
                                 ["word_score"] = t["word"], ["sentence_score"] = t["sentcence"], ["start_time"] = t["start_time"], ["end_time"] = t["end_time"],
                                 ["dia_score"] = t["dialogue"], ["essay_score"] = t["essay"] };
        }

        // ---- files ----

        static readonly string[] Hidden = { "users.json", "routes.json", "sms" };

        static StubResponse ServeFile(StubRequest r, string data)
        {
            string[] seg = r.Path.Trim('/').Split('/');
            bool bad = seg[0] == "" || seg.Any(s => s == "." || s == ".." || s.IndexOfAny(new[] { '\\', ':', '\0' }) >= 0)
                       || Hidden.Contains(seg[0], StringComparer.OrdinalIgnoreCase);
            if (bad) return NotFound();
            string rel = Path.Combine(seg);
            var candidates = new List<string>();
            string who = AccountOf(r);
            if (who != null) candidates.Add(Path.Combine(rel, who + ".json"));
            candidates.Add(rel + ".json");
            candidates.Add(rel);
            if (seg[0] == "posted") candidates.Add(rel + ".jsonl");

            string found = candidates.Select(c => Path.Combine(data, c)).FirstOrDefault(File.Exists);
            if (found == null) return NotFound();
            string ext = Path.GetExtension(found).ToLowerInvariant();
            if (ext == ".json")
            {
                // Answered as ONE line (the app parses the last line); the licence rule holds here too.
                JToken j = null;
                try { j = ReadJson(found); } catch (JsonException) { }
                if (j != null) { LicenceRule.Apply(j); return StubResponse.Json(j); }
            }
            return new StubResponse { FilePath = found, ContentType = ContentTypeOf(ext) };
        }

        /// <summary>Reads a JSON file keeping date-like strings as they are written.</summary>
        static JToken ReadJson(string file) => Parse(File.ReadAllText(file, Encoding.UTF8));

        static JToken Parse(string json) => JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });

        /// <summary>The account that a request names (field account, else userName, else phone) when it is safe as a file name, else null.</summary>
        static string AccountOf(StubRequest r)
        {
            string who = r.Field("account") ?? r.Field("userName") ?? r.Field("phone");
            return who != null && PostLog.SafeName(who) == who && who.Trim('.') != "" ? who : null;
        }

        static StubResponse NotFound() => StubResponse.Json(new JObject { ["code"] = 404, ["msg"] = "not found" }, 404);

        static string ContentTypeOf(string ext)
        {
            switch (ext)
            {
                case ".json": return "application/json; charset=utf-8";
                case ".jsonl": case ".txt": case ".log": return "text/plain; charset=utf-8";
                case ".zip": return "application/zip";
                case ".xml": return "application/xml";
                case ".html": return "text/html; charset=utf-8";
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".mp3": return "audio/mpeg";
                case ".wav": return "audio/wav";
                case ".mp4": return "video/mp4";
                default: return "application/octet-stream"; // .ab, .bin and the rest
            }
        }
    }

    /// <summary>
    /// LICENCE RULE: every course card answered is refused, whatever the data folder holds:
    /// timeleft "0", endtime in the past ("0" when it was a unix timestamp, else "2000-01-01 00:00:00"); no free trial (first_study "0").
    /// </summary>
    public static class LicenceRule
    {
        /// <summary>Refuses every card under a "card"/"cards" property anywhere in <paramref name="t"/>; true if any such property was found.</summary>
        public static bool Apply(JToken t)
        {
            bool found = false;
            if (t is JObject o)
                foreach (var p in o.Properties().ToList())
                {
                    if (p.Name.Equals("first_study", StringComparison.OrdinalIgnoreCase)) p.Value = "0"; // no free trial either
                    if (p.Name.Equals("card", StringComparison.OrdinalIgnoreCase) || p.Name.Equals("cards", StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        RefuseAll(p.Value);
                    }
                    found |= Apply(p.Value);
                }
            else if (t is JArray a)
                foreach (var e in a) found |= Apply(e);
            return found;
        }

        static void RefuseAll(JToken cards)
        {
            if (cards is JArray a) foreach (var c in a) RefuseAll(c);
            else if (cards is JObject o)
            {
                if (o["id"] != null || o["endtime"] != null || o["timeleft"] != null) Refuse(o);
                else foreach (var p in o.Properties()) RefuseAll(p.Value); // a map of id -> card
            }
        }

        static void Refuse(JObject card)
        {
            string end = card["endtime"] is JValue v ? Convert.ToString(v.Value, System.Globalization.CultureInfo.InvariantCulture)?.Trim() ?? "" : "";
            card["timeleft"] = "0";
            card["endtime"] = end == "" || end.All(char.IsDigit) ? "0" : "2000-01-01 00:00:00";
        }
    }
}
