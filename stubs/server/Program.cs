// 替身：应用服务器与短信服务的本机替身（见 README.md）。入口：mono Server.exe DATA_DIR [PORT]
//
// The app's own web server (and its SMS service) can't be had here; this program stands in for
// them. It is generic: what it answers comes from a DATA folder, plus a few special path kinds
// (login, SMS, activation) listed in one table in Routes.cs (extendable by DATA/routes.json).
//
// DATA folder layout:
//   users.json               [{"account":"stu01","password":"123456","phone":"13800000001", ...}, ...]
//   routes.json              optional, extra special paths: {"/some/path":"login", ...}; kinds are
//                            login, speedy_login, login_sms, send_sms, check_sms, activate
//   login/<account>.json     the "data" object answered by a successful login of <account>
//                            (if missing: the users.json entry without its password). Every card
//                            in it is always answered refused (see LicenceRule in Routes.cs).
//   sms/<phone>.txt          written by the server: the last 6-digit code sent to <phone>
//                            (its file time is when it was sent)
//   a/b/c/<account>.json     answer to path /a/b/c when the request names <account>
//                            (field account, else userName, else phone; from form, query or JSON body)
//   a/b/c.json               answer to path /a/b/c
//   a/b/c                    plain file answered as bytes for path /a/b/c (e.g. res/x.zip, res/y.ab)
//   posted/<_a_b_c>.jsonl    written by the server: one JSON line per POST/PUT to /a/b/c;
//                            readable back with GET /posted/_a_b_c.jsonl (or /posted/_a_b_c)
//   posted/files/...         written by the server: file parts of multipart posts
// users.json, routes.json and sms/ are never served over HTTP.
using System;
using System.Threading;

namespace StubServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: mono Server.exe DATA_DIR [PORT]   (default port 8080)");
                return 2;
            }
            int port = 8080;
            if (args.Length == 2 && !int.TryParse(args[1], out port))
            {
                Console.Error.WriteLine("bad port: " + args[1]);
                return 2;
            }
            using (var server = ServerHost.Start(args[0], port))
            {
                Console.WriteLine("listening on " + server.BaseUrl + " data=" + server.DataDir);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
