// Stands in for the game's PHP server: answers the addresses in NetCtrl over HTTP and keeps its
// users and scores in one JSON file.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
    // A player, as the data file keeps it
    public class User
    {
        public int UserSN { get; set; }
        public string UserID { get; set; }
        public string AuthCode { get; set; }
        public string NickName { get; set; }
        public string NationType { get; set; }
        // Monday (UTC) of the last week whose ranking reward was claimed
        public DateTime? RewardClaimed { get; set; }
    }

    // One game's score and when it was posted (UTC)
    public class Record
    {
        public int UserSN { get; set; }
        public int Score { get; set; }
        public DateTime Time { get; set; }
    }

    public class Data
    {
        public List<User> Users { get; set; } = new List<User>();
        public List<Record> Scores { get; set; } = new List<Record>();
    }

    public sealed class Server
    {
        // Replies on one line, the data file indented; text as it is, not \u-escaped
        static readonly JsonSerializerOptions Compact = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions(Compact) { WriteIndented = true };

        // cLanguageType (the engine's language name) to NationType
        static readonly Dictionary<string, string> Nations = new Dictionary<string, string>
        {
            ["Korean"] = "KOR", ["English"] = "USA", ["German"] = "GER", ["French"] = "FRN",
            ["Italian"] = "ITA", ["Spanish"] = "SPN", ["Russian"] = "RUS", ["Japanese"] = "JPN"
        };

        readonly HttpListener m_Listener = new HttpListener();
        readonly string m_DataFile;
        readonly Data m_Data;
        Thread m_Thread;

        Server(string dataFile)
        {
            m_DataFile = dataFile;
            m_Data = File.Exists(dataFile)
                ? JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), Options)
                : new Data();
        }

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: GameServer PORT DATAFILE");
                return 1;
            }
            Start(int.Parse(args[0]), args[1]);
            Console.WriteLine("[server] listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        // Listens on http://*:PORT/ and answers on a thread of its own until Stop
        public static Server Start(int port, string dataFile)
        {
            Server server = new Server(dataFile);
            server.m_Listener.Prefixes.Add("http://*:" + port + "/");
            server.m_Listener.Start();
            server.m_Thread = new Thread(server.Run) { IsBackground = true };
            server.m_Thread.Start();
            return server;
        }

        public void Stop()
        {
            m_Listener.Close();
            m_Thread.Join();
        }

        void Run()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = m_Listener.GetContext();
                }
                catch (Exception)
                {
                    return; // closed
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[server] " + e.Message);
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            NameValueCollection form = HttpUtility.ParseQueryString(body);
            string[] parts = path.Split('/');
            string name = parts.Length < 2 ? path : parts[^2] + "/" + parts[^1];
            JsonObject reply = name == "Login/loginUser.php" ? Login(form)
                : name == "Game/getInitWeekRankTime.php" ? WeekTime()
                : name.StartsWith("Game/") ? Game(name, form)
                : null;
            if (reply == null)
            {
                context.Response.StatusCode = 404;
                reply = Fail("99", "Unknown address.");
            }
            Console.WriteLine("[server] " + path + " -> " + reply["Result"].GetValue<string>());
            byte[] bytes = Encoding.UTF8.GetBytes(reply.ToJsonString(Compact));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        JsonObject Login(NameValueCollection form)
        {
            string id = form["szUserID"];
            if (string.IsNullOrEmpty(id))
                return Fail("103", "No user ID.");
            User user = m_Data.Users.FirstOrDefault(u => u.UserID == id);
            if (user == null)
            {
                int sn = m_Data.Users.Count == 0 ? 1 : m_Data.Users.Max(u => u.UserSN) + 1;
                user = new User
                {
                    UserSN = sn,
                    UserID = id,
                    AuthCode = Guid.NewGuid().ToString("N"),
                    NickName = "Diver" + sn,
                    NationType = Nations.GetValueOrDefault(form["cLanguageType"] ?? "", "USA")
                };
                m_Data.Users.Add(user);
                Save();
            }
            DateTime last = WeekStart().AddDays(-7);
            int prev = user.RewardClaimed == last ? 0 : Ranking(last, last.AddDays(7)).FindIndex(r => r.UserSN == user.UserSN) + 1;
            JsonObject reply = Ok();
            reply["UserSN"] = user.UserSN.ToString();
            reply["UserAuthCode"] = user.AuthCode;
            reply["NickName"] = user.NickName;
            reply["NationType"] = user.NationType;
            reply["PrevRank"] = prev.ToString();
            return reply;
        }

        JsonObject WeekTime()
        {
            JsonObject reply = Ok();
            reply["InitWeekRankTime"] = (int)(WeekStart().AddDays(7) - DateTime.UtcNow).TotalSeconds;
            return reply;
        }

        // The addresses that need a logged-in user; null for an unknown one
        JsonObject Game(string name, NameValueCollection form)
        {
            int.TryParse(form["nUserSN"], out int sn);
            User user = m_Data.Users.FirstOrDefault(u => u.UserSN == sn && u.AuthCode == form["szUserAuthCode"]);
            if (user == null)
                return Fail("101", "Invalid user.");
            DateTime week = WeekStart();
            DateTime day = DateTime.UtcNow.Date;
            JsonObject reply = Ok();
            switch (name)
            {
                case "Game/saveGameResult.php":
                    if (!int.TryParse(form["nScore"], out int score))
                        return Fail("103", "Invalid score.");
                    m_Data.Scores.Add(new Record { UserSN = user.UserSN, Score = score, Time = DateTime.UtcNow });
                    reply["UserSN"] = user.UserSN.ToString();
                    reply["Score"] = score.ToString();
                    break;
                case "Game/getRankListAll.php":
                    return RankList(user, DateTime.MinValue, DateTime.MaxValue);
                case "Game/getRankListWeek.php":
                    return RankList(user, week, week.AddDays(7));
                case "Game/getRankListDay.php":
                    return RankList(user, day, day.AddDays(1));
                case "Game/updateNickName.php":
                    string nick = (form["szNickName"] ?? "").Trim();
                    if (nick.Length == 0)
                        return Fail("104", "Enter a nickname.");
                    if (m_Data.Users.Any(u => u != user && string.Equals(u.NickName, nick, StringComparison.OrdinalIgnoreCase)))
                        return Fail("105", "This nickname is already taken.");
                    user.NickName = nick;
                    reply["NickName"] = nick;
                    break;
                case "Game/updateNationType.php":
                    string nation = (form["szNationType"] ?? "").Trim();
                    if (nation.Length == 0)
                        return Fail("104", "Choose a country.");
                    user.NationType = nation;
                    reply["NationType"] = nation;
                    break;
                case "Game/completePrevReward.php":
                    user.RewardClaimed = week.AddDays(-7);
                    break;
                default:
                    return null;
            }
            Save();
            return reply;
        }

        // Result, MyRank, then the first 100 under "1", "2", ... in rank order
        JsonObject RankList(User user, DateTime from, DateTime to)
        {
            List<Record> list = Ranking(from, to);
            int mine = list.FindIndex(r => r.UserSN == user.UserSN);
            JsonObject reply = Ok();
            reply["MyRank"] = new JsonObject
            {
                ["Rank"] = (mine + 1).ToString(),
                ["Score"] = mine < 0 ? "0" : list[mine].Score.ToString()
            };
            for (int i = 0; i < list.Count && i < 100; i++)
            {
                User u = m_Data.Users.First(x => x.UserSN == list[i].UserSN);
                reply[(i + 1).ToString()] = new JsonObject
                {
                    ["Rank"] = (i + 1).ToString(),
                    ["NickName"] = u.NickName,
                    ["Score"] = list[i].Score.ToString(),
                    ["NationType"] = u.NationType
                };
            }
            return reply;
        }

        // Each user's best score posted in [from, to), best first; ties go to the earlier
        List<Record> Ranking(DateTime from, DateTime to)
        {
            return m_Data.Scores
                .Where(r => r.Time >= from && r.Time < to && m_Data.Users.Any(u => u.UserSN == r.UserSN))
                .GroupBy(r => r.UserSN)
                .Select(g => g.OrderByDescending(r => r.Score).ThenBy(r => r.Time).First())
                .OrderByDescending(r => r.Score).ThenBy(r => r.Time).ThenBy(r => r.UserSN)
                .ToList();
        }

        // Monday 00:00 UTC of this week
        static DateTime WeekStart()
        {
            DateTime today = DateTime.UtcNow.Date;
            return today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
        }

        static JsonObject Ok()
        {
            return new JsonObject { ["Result"] = "0" };
        }

        static JsonObject Fail(string result, string message)
        {
            return new JsonObject { ["Result"] = result, ["Message"] = message };
        }

        void Save()
        {
            File.WriteAllText(m_DataFile, JsonSerializer.Serialize(m_Data, Options));
        }
    }
}
