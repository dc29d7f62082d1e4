// Stand-in for the game's web server (login.php, name.php, ranking.php): answers from the users and scores it keeps.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    /// <summary>
    /// Stand-in for the game's web scripts: an HTTP server on 127.0.0.1 answering the form posts of
    /// CGIctr and SimpleRanking (login.php, name.php, ranking.php, matched by file name). It keeps
    /// users, names and scores in memory, and in a JSON file when one is given. Every reply is a
    /// JSON object with "id" 0; a wrong password or session code gets HTTP 403 with "id" 1.
    /// </summary>
    public class Server
    {
        public class User
        {
            public string userid;
            public string userp;
            public string code = string.Empty;
            public string name = string.Empty;
        }

        /// <summary>
        /// One user's row in one ranking. seq orders equal scores: who reached the score first.
        /// </summary>
        public class Entry
        {
            public string userid;
            public int score, baseScore, chara, mao, daimao, aoryu, upNum;
            public string upDay = string.Empty;
            public string resultDay = string.Empty;
            public long seq;
        }

        public class Data
        {
            public List<User> users = new List<User>();
            public Dictionary<string, List<Entry>> ranking = new Dictionary<string, List<Entry>>();
            public long seq;
        }

        public string url;
        string dataPath;
        Data data = new Data();
        HttpListener listener;
        static JsonSerializerOptions opt = new JsonSerializerOptions { IncludeFields = true };

        public Server(int port, string dataPath = null)
        {
            url = "http://127.0.0.1:" + port + "/";
            this.dataPath = dataPath;
            if (dataPath != null && File.Exists(dataPath))
            {
                data = JsonSerializer.Deserialize<Data>(File.ReadAllText(dataPath), opt);
            }
        }

        public void start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            new Thread(loop) { IsBackground = true }.Start();
        }

        public void stop()
        {
            listener.Close();
        }

        void loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }

                int status = 200;
                Dictionary<string, object> reply;
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                NameValueCollection f = HttpUtility.ParseQueryString(body);
                reply = answer(Path.GetFileName(ctx.Request.Url.AbsolutePath), f);
                if (reply == null)
                {
                    status = 403;
                    reply = new Dictionary<string, object> { { "id", 1 } };
                }
                else if (dataPath != null)
                {
                    File.WriteAllText(dataPath, JsonSerializer.Serialize(data, opt));
                }

                byte[] b = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply));
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                ctx.Response.Close();
            }
        }

        /// <summary>
        /// The reply for one post, or null to refuse it.
        /// </summary>
        Dictionary<string, object> answer(string script, NameValueCollection f)
        {
            string mode = f["mode"];

            if (script == "login.php" && mode == "new")
            {
                User u = new User { userid = newKey(12), userp = newKey(16) };
                data.users.Add(u);
                return ok("userid", u.userid, "userp", u.userp);
            }
            if (script == "login.php" && mode == "login")
            {
                User u = data.users.Find(x => x.userid == f["userid"] && x.userp == f["userp"]);
                if (u == null) return null;
                u.code = newKey(16);
                return ok("code", u.code);
            }

            // Every other call needs the session code of the last login.
            User user = data.users.Find(x => x.userid == f["userid"] && x.code.Length > 0 && x.code == f["code"]);
            if (user == null) return null;

            if (script == "name.php" && mode == "new")
            {
                // Tabs and line breaks would break the ranking rows.
                user.name = string.Join(" ", (f["name"] ?? string.Empty).Split('\t', '\r', '\n')).Trim();
                return ok();
            }
            if (script != "ranking.php") return null;

            List<Entry> list = board(f["idx"]);
            Entry e = list.Find(x => x.userid == user.userid);
            string today = DateTime.Now.ToString("yyyyMMdd");

            if (mode == "add")
            {
                if (e == null)
                {
                    e = new Entry { userid = user.userid, baseScore = num(f, "score") };
                    list.Add(e);
                }
                if (e.seq == 0 || e.score != num(f, "score")) e.seq = ++data.seq;
                e.score = num(f, "score");
                e.chara = num(f, "chara");
                e.mao = num(f, "mao");
                e.daimao = num(f, "daimao");
                e.aoryu = num(f, "aoryu");
                e.upNum++;
                e.upDay = today;
                sort(list);
                return ok("rank", list.IndexOf(e) + 1, "num", list.Count);
            }
            if (mode == "ranking")
            {
                // Ranks from..to, 1-based; a start below 1 starts at 1.
                int from = Math.Max(1, num(f, "from"));
                int to = Math.Min(list.Count, num(f, "to"));
                List<string> rows = new List<string>();
                for (int r = from; r <= to; r++)
                {
                    Entry x = list[r - 1];
                    string name = data.users.Find(u => u.userid == x.userid).name;
                    rows.Add(string.Join("\t", name, x.userid, x.upDay, x.upNum, x.baseScore, x.score, x.chara, x.mao, x.daimao, x.aoryu));
                }
                return ok("top", string.Join("\n", rows), "num", list.Count);
            }
            if (mode == "result")
            {
                // The rank reward is paid once a day, and only to a user who has a score.
                int res = 1;
                if (e != null && e.resultDay != today)
                {
                    e.resultDay = today;
                    res = 0;
                }
                return ok("rankresultok", res);
            }
            return null;
        }

        List<Entry> board(string idx)
        {
            idx = idx ?? "0";
            if (!data.ranking.ContainsKey(idx)) data.ranking[idx] = new List<Entry>();
            return data.ranking[idx];
        }

        static void sort(List<Entry> list)
        {
            List<Entry> s = list.OrderByDescending(x => x.score).ThenBy(x => x.seq).ToList();
            list.Clear();
            list.AddRange(s);
        }

        static int num(NameValueCollection f, string key)
        {
            int n;
            int.TryParse(f[key], out n);
            return n;
        }

        static string newKey(int len)
        {
            return RandomNumberGenerator.GetHexString(len, true);
        }

        static Dictionary<string, object> ok(params object[] kv)
        {
            Dictionary<string, object> d = new Dictionary<string, object> { { "id", 0 } };
            for (int i = 0; i < kv.Length; i += 2) d[(string)kv[i]] = kv[i + 1];
            return d;
        }
    }
}
