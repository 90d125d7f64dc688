// A stand-in for the Dortador game server, not the real server: a plain HTTP server on 127.0.0.1
// that answers the requests of UserSubscription and ExtendedUser in the forms they parse,
// keeping users, sessions, statuses and subscriptions in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DortadorServer
{
    public class Server : IDisposable
    {
        const string ClientDateFormat = "MM/dd/yyyy HH:mm:ss";
        const string EndDateFormat = "yyyy/MM/dd HH:mm:ss";

        class User
        {
            public string Uid;
            public string Fbid;
            public string Name;
            public string Photo;
            public string Token;
            public int Games;
            public int Wins;
            public int Losses;
            public int Status;
        }

        class Subscription
        {
            public DateTime TrialEnd = DateTime.MinValue;
            public DateTime PaidEnd = DateTime.MinValue;
            public bool HasTrial;
            public bool HasPaid;
        }

        class Session
        {
            public int State;
            public string Uid;
            public string EnemyUid;
            public int Points;
            public int EnemyPoints;
            public string Comment;
            public DateTime Time;
        }

        public int Port;
        public TextWriter Log;

        readonly object stateLock = new object();
        readonly Dictionary<string, User> usersByUid = new Dictionary<string, User>();
        readonly Dictionary<string, User> usersByFbid = new Dictionary<string, User>();
        readonly Dictionary<string, Subscription> subscriptions = new Dictionary<string, Subscription>();
        readonly List<Session> sessions = new List<Session>();
        TimeSpan clockOffset = TimeSpan.Zero;
        int nextUid = 1;
        HttpListener listener;
        Thread loop;

        public Server(int port)
        {
            Port = port;
        }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            listener.Start();
            loop = new Thread(Loop);
            loop.IsBackground = true;
            loop.Start();
        }

        public void Stop()
        {
            if (listener == null)
            {
                return;
            }
            HttpListener closing = listener;
            listener = null;
            closing.Close();
            if (loop != null && loop != Thread.CurrentThread)
            {
                loop.Join(2000);
            }
            loop = null;
        }

        public void Dispose()
        {
            Stop();
        }

        // Time passes on the server: its clock (time answers, trial starts and every end date check) moves on by the given span.
        public void AdvanceClock(TimeSpan span)
        {
            lock (stateLock)
            {
                clockOffset += span;
            }
        }

        DateTime Now()
        {
            DateTime now = DateTime.Now + clockOffset;
            return new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
        }

        void Loop()
        {
            HttpListener current = listener;
            while (current != null && current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = current.GetContext();
                }
                catch (Exception)
                {
                    break;
                }
                Handle(context);
            }
        }

        void Handle(HttpListenerContext context)
        {
            int code = 200;
            string answer;
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            Dictionary<string, string> form = new Dictionary<string, string>();
            try
            {
                ReadFields(context.Request.Url.Query.TrimStart('?'), form);
                if (context.Request.HasEntityBody)
                {
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        ReadFields(reader.ReadToEnd(), form);
                    }
                }
                lock (stateLock)
                {
                    answer = Answer(path, form, ref code);
                }
            }
            catch (Exception ex)
            {
                code = 500;
                answer = "error: " + ex.Message;
            }
            if (Log != null)
            {
                Log.WriteLine(context.Request.HttpMethod + " " + path + " " + FieldsText(form) + " -> " + code + " " + answer);
            }
            try
            {
                byte[] body = Encoding.UTF8.GetBytes(answer);
                context.Response.StatusCode = code;
                context.Response.ContentType = answer.StartsWith("{") ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        string Answer(string path, Dictionary<string, string> form, ref int code)
        {
            switch (path)
            {
                case "/time": return Now().ToString(ClientDateFormat, CultureInfo.InvariantCulture);
                case "/subscription/send": return SendSubscription(false, form, ref code);
                case "/sandbox/subscription/send": return SendSubscription(true, form, ref code);
                case "/subscription/get": return GetSubscription(false, form);
                case "/sandbox/subscription/get": return GetSubscription(true, form);
                case "/session/send": return SendSession(form, ref code);
                case "/friends/get": return GetFriends(form, ref code);
                case "/status/update": return UpdateStatus(form, ref code);
                case "/status/get": return GetStatuses(form, ref code);
                case "/user/get": return GetUser(form, ref code);
            }
            code = 404;
            return "unknown path";
        }

        // userId, subscriptionDate (MM/dd/yyyy HH:mm:ss), expirationPeriod (days): a paid subscription from that date.
        string SendSubscription(bool sandbox, Dictionary<string, string> form, ref int code)
        {
            string userId = Field(form, "userId");
            DateTime start;
            int days;
            if (userId == string.Empty || !ParseClientDate(Field(form, "subscriptionDate"), out start) || !ParseCount(Field(form, "expirationPeriod"), out days) || days <= 0)
            {
                code = 400;
                return "malformed request";
            }
            Subscription subscription = FindSubscription(sandbox, userId, true);
            DateTime end = start.AddDays(days);
            if (!subscription.HasPaid || end > subscription.PaidEnd)
            {
                subscription.PaidEnd = end;
            }
            subscription.HasPaid = true;
            return "OK";
        }

        // userId, expirationDate (the client's current date, MM/dd/yyyy HH:mm:ss), trialPeriod (days): State@yyyy/MM/dd HH:mm:ss.
        string GetSubscription(bool sandbox, Dictionary<string, string> form)
        {
            string userId = Field(form, "userId");
            DateTime clientDate;
            int trialDays;
            if (userId == string.Empty || !ParseClientDate(Field(form, "expirationDate"), out clientDate) || !ParseCount(Field(form, "trialPeriod"), out trialDays))
            {
                return "Failed";
            }
            DateTime now = Now();
            Subscription subscription = FindSubscription(sandbox, userId, false);
            if (subscription == null)
            {
                subscription = FindSubscription(sandbox, userId, true);
                subscription.HasTrial = true;
                subscription.TrialEnd = now.AddDays(trialDays);
                return "AddedTrial@" + EndText(subscription.TrialEnd);
            }
            if (subscription.HasPaid && subscription.PaidEnd > now)
            {
                return "NotExpired@" + EndText(subscription.PaidEnd);
            }
            if (subscription.HasTrial && subscription.TrialEnd > now)
            {
                return "NotExpiredTrial@" + EndText(subscription.TrialEnd);
            }
            return subscription.HasPaid ? "Expired@" + EndText(subscription.PaidEnd) : "ExpiredTrial@" + EndText(subscription.TrialEnd);
        }

        // state (0 draw, 1 uid won, 2 enemyuid won), uid, enemyuid, points, enemypoints, comment.
        string SendSession(Dictionary<string, string> form, ref int code)
        {
            Session session = new Session();
            session.Uid = Field(form, "uid");
            session.EnemyUid = Field(form, "enemyuid");
            session.Comment = Field(form, "comment");
            session.Time = Now();
            if (!ParseCount(Field(form, "state"), out session.State) || session.State > 2 || !int.TryParse(session.Uid, out _) || !int.TryParse(session.EnemyUid, out _)
                || !int.TryParse(Field(form, "points"), out session.Points) || !int.TryParse(Field(form, "enemypoints"), out session.EnemyPoints))
            {
                code = 400;
                return "malformed request";
            }
            sessions.Add(session);
            CountGame(session.Uid, session.State == 1, session.State == 2);
            CountGame(session.EnemyUid, session.State == 2, session.State == 1);
            return "{\"response\":[{\"sid\":\"" + sessions.Count + "\"}]}";
        }

        // friends: social ids separated by ';'. Answers the known ones with their statistics.
        string GetFriends(Dictionary<string, string> form, ref int code)
        {
            if (!form.ContainsKey("friends"))
            {
                code = 400;
                return "malformed request";
            }
            List<string> items = new List<string>();
            foreach (string fbid in form["friends"].Split(';'))
            {
                User user;
                if (fbid.Trim() != string.Empty && usersByFbid.TryGetValue(fbid.Trim(), out user) && !items.Contains(UserJson(user)))
                {
                    items.Add(UserJson(user));
                }
            }
            return Response(items);
        }

        // uid, status (0 offline, 1 online, 2 in game, 3 in queue).
        string UpdateStatus(Dictionary<string, string> form, ref int code)
        {
            User user;
            int status;
            if (!ParseCount(Field(form, "status"), out status) || status > 3)
            {
                code = 400;
                return "malformed request";
            }
            if (!usersByUid.TryGetValue(Field(form, "uid"), out user))
            {
                code = 404;
                return "unknown user";
            }
            user.Status = status;
            return Response(new List<string> { StatusJson(user) });
        }

        // uids: server ids, each in double quotes, separated by ','. Answers uid and status of the known ones.
        string GetStatuses(Dictionary<string, string> form, ref int code)
        {
            if (!form.ContainsKey("uids"))
            {
                code = 400;
                return "malformed request";
            }
            List<string> items = new List<string>();
            foreach (string quoted in form["uids"].Split(','))
            {
                User user;
                string uid = quoted.Trim().Trim('"');
                if (uid != string.Empty && usersByUid.TryGetValue(uid, out user) && !items.Contains(StatusJson(user)))
                {
                    items.Add(StatusJson(user));
                }
            }
            return Response(items);
        }

        // fbid, photo, name, user_<platform>_token: registers the user on first sight, answers the one user with its statistics.
        string GetUser(Dictionary<string, string> form, ref int code)
        {
            string fbid = Field(form, "fbid").Trim();
            if (fbid == string.Empty)
            {
                return Response(new List<string>());
            }
            User user;
            if (!usersByFbid.TryGetValue(fbid, out user))
            {
                user = new User();
                user.Uid = (nextUid++).ToString(CultureInfo.InvariantCulture);
                user.Fbid = fbid;
                usersByFbid[fbid] = user;
                usersByUid[user.Uid] = user;
            }
            user.Name = form.ContainsKey("name") ? form["name"] : user.Name;
            user.Photo = form.ContainsKey("photo") ? form["photo"] : user.Photo;
            foreach (string key in new string[] { "user_android_token", "user_ios_token", "user_wp8_token", "user_metro_token" })
            {
                user.Token = form.ContainsKey(key) ? form[key] : user.Token;
            }
            return Response(new List<string> { UserJson(user) });
        }

        void CountGame(string uid, bool won, bool lost)
        {
            User user;
            if (usersByUid.TryGetValue(uid, out user))
            {
                user.Games++;
                user.Wins += won ? 1 : 0;
                user.Losses += lost ? 1 : 0;
            }
        }

        Subscription FindSubscription(bool sandbox, string userId, bool create)
        {
            string key = (sandbox ? "sandbox:" : "release:") + userId;
            Subscription subscription;
            if (!subscriptions.TryGetValue(key, out subscription) && create)
            {
                subscription = new Subscription();
                subscriptions[key] = subscription;
            }
            return subscription;
        }

        // Numbers go out as JSON strings: the client reads them with (string) casts and int.Parse.
        static string UserJson(User user)
        {
            return "{\"uid\":" + Quote(user.Uid) + ",\"fbid\":" + Quote(user.Fbid) + ",\"name\":" + Quote(user.Name) + ",\"photo\":" + Quote(user.Photo)
                + ",\"games\":\"" + user.Games + "\",\"wins\":\"" + user.Wins + "\",\"losses\":\"" + user.Losses + "\",\"status\":\"" + user.Status + "\"}";
        }

        static string StatusJson(User user)
        {
            return "{\"uid\":" + Quote(user.Uid) + ",\"status\":\"" + user.Status + "\"}";
        }

        static string Response(List<string> items)
        {
            return "{\"response\":[" + string.Join(",", items) + "]}";
        }

        static string Quote(string text)
        {
            StringBuilder result = new StringBuilder("\"");
            foreach (char c in text ?? string.Empty)
            {
                if (c == '"' || c == '\\')
                {
                    result.Append('\\').Append(c);
                }
                else if (c < ' ')
                {
                    result.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    result.Append(c);
                }
            }
            return result.Append('"').ToString();
        }

        static string EndText(DateTime end)
        {
            return end.ToString(EndDateFormat, CultureInfo.InvariantCulture);
        }

        static bool ParseClientDate(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text, ClientDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }

        static bool ParseCount(string text, out int count)
        {
            return int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out count);
        }

        static string Field(Dictionary<string, string> form, string name)
        {
            return form.ContainsKey(name) ? form[name] : string.Empty;
        }

        static void ReadFields(string text, Dictionary<string, string> form)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair == string.Empty)
                {
                    continue;
                }
                int split = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(split < 0 ? pair : pair.Substring(0, split));
                form[name] = split < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(split + 1));
            }
        }

        static string FieldsText(Dictionary<string, string> form)
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string> field in form)
            {
                parts.Add(field.Key + "=" + field.Value);
            }
            return "{" + string.Join(", ", parts) + "}";
        }
    }
}
