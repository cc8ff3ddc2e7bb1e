// Stand-in for the game server (its five .php addresses) and the Learning Record Store
// (POST /statements), on 127.0.0.1, keeping everything in memory. register.php and login.php
// take the name and password in a POST form.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

namespace Servers
{
    public class GameServer
    {
        public class User
        {
            public int id;
            public string name;
            public string password;
        }

        public class Result
        {
            public int score;
            public float time;
        }

        public readonly List<User> users = new List<User>();
        public readonly Dictionary<(int user, int level), Result> best = new Dictionary<(int, int), Result>();
        public readonly List<string> statements = new List<string>(); // "MBOX VERB-ID OBJECT-ID"
        readonly HttpListener listener = new HttpListener();

        public GameServer(int port)
        {
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(Serve, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        void Serve(IAsyncResult pending)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(pending);
                listener.BeginGetContext(Serve, null);
            }
            catch (Exception)
            {
                return; // Stopped.
            }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string answer;
            lock (this)
            {
                answer = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString.Get, body);
            }
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + answer.Replace("\n", " / "));
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // The answer to one request, from what the server was sent.
        string Answer(string path, Func<string, string> query, string body)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            string name = form.Get("username");
            User user = int.TryParse(query("user_id"), out int userId) ? users.Find(u => u.id == userId) : null;
            bool levelGiven = int.TryParse(query("level_id"), out int level);
            switch (path)
            {
                case "/register.php":
                    if (users.Exists(u => u.name == name)) return "exists";
                    users.Add(new User { id = users.Count + 1, name = name, password = form.Get("password") });
                    return "registered";
                case "/login.php":
                    User found = users.Find(u => u.name == name && u.password == form.Get("password"));
                    return found == null ? "error" : found.id + "|" + found.name;
                case "/setResults.php":
                    if (user == null || !levelGiven || !int.TryParse(query("score"), out int score)
                        || !float.TryParse(query("time"), NumberStyles.Float, CultureInfo.InvariantCulture, out float time)) return "error";
                    if (best.TryGetValue((user.id, level), out Result old) && (old.score > score || (old.score == score && old.time <= time)))
                        return "not updated";
                    best[(user.id, level)] = new Result { score = score, time = time };
                    return "updated";
                case "/getUserResults.php":
                    if (user == null || !levelGiven) return "error";
                    Result result = best.GetValueOrDefault((user.id, level), new Result());
                    return result.score + "|" + result.time.ToString(CultureInfo.InvariantCulture);
                case "/getRanking.php":
                    if (!levelGiven || !int.TryParse(query("num_ranks"), out int ranks)) return "error";
                    IEnumerable<string> rows = best.Where(b => b.Key.level == level)
                        .OrderByDescending(b => b.Value.score).ThenBy(b => b.Value.time).Take(ranks)
                        .Select(b => users.Find(u => u.id == b.Key.user).name + "|" + b.Value.score + "|" + b.Value.time.ToString(CultureInfo.InvariantCulture));
                    return string.Join("\n", rows);
                case "/statements":
                    JsonElement statement = JsonDocument.Parse(body).RootElement;
                    string line = statement.GetProperty("actor").GetProperty("mbox").GetString() + " "
                        + statement.GetProperty("verb").GetProperty("id").GetString() + " "
                        + statement.GetProperty("object").GetProperty("id").GetString();
                    statements.Add(line);
                    Console.WriteLine("statement: " + line);
                    return string.Empty;
                default:
                    return "error";
            }
        }
    }
}
