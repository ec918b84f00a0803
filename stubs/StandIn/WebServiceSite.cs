/*
 * Imitates the maker's web service with state held only in memory, so accounts, sessions and what
 * the client sends last only as long as this object. Handle picks the action from the URL path
 * under one lock: sign-in, sign-ups, version, download, provider info, captcha, ads and crash
 * reports first, and every other path needs the session cookie SignIn sets. Once signed in, other
 * logs/ paths are recorded as usage logs and unknown actions get a 404. Most replies are one JSON
 * object with Success and ErrorCode plus the action's own keys.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Web;
using LitJson;

namespace StandIn
{
    /// <summary>
    /// A plain stand-in for the maker's web service: accounts kept in memory, a session cookie
    /// set at sign-in, and every action answered with one JSON object whose keys are the
    /// properties of the client's response. What the client sends (logs, invitations, e-mails,
    /// crash reports) is kept, in the order it came.
    /// </summary>
    public class WebServiceSite : ISite
    {
        // The client's ErrorCode values.
        public const int NONE = 0;
        public const int NOT_SIGNED_IN = 1;
        public const int USER_NAME_INVALID = 2;
        public const int PASSWORD_INVALID = 3;

        private const string SESSION_COOKIE = "session";

        private readonly object m_lock = new object();
        private readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> m_sessions = new Dictionary<string, Account>();
        public WebServiceSite()
        {
            Version = "1.0.0.0";
            Download = new byte[0];
            Logs = new List<string>();
            Invitations = new List<Dictionary<string, string>>();
            Emails = new List<Dictionary<string, string>>();
            CrashReports = new List<Dictionary<string, string>>();
        }

        public IEnumerable<string> Hosts
        {
            get { return new[] { "api.Dalmevo.example", "local.api.Dalmevo.example" }; }
        }

        /// <summary>
        /// The version "version" answers with
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// What "download" sends
        /// </summary>
        public byte[] Download { get; set; }

        /// <summary>
        /// Every usage log received, as its relative URL, whether sent alone or in a bulk
        /// </summary>
        public List<string> Logs { get; private set; }

        public List<Dictionary<string, string>> Invitations { get; private set; }
        public List<Dictionary<string, string>> Emails { get; private set; }
        public List<Dictionary<string, string>> CrashReports { get; private set; }

        public Response Handle(Request request)
        {
            string path = request.Url.AbsolutePath.Trim('/');
            lock (m_lock)
            {
                // The invited sign-ups carry their arguments in the path.
                if (path.StartsWith("signup/invited/"))
                {
                    request.Parameters.Add(HttpUtility.ParseQueryString(path.Substring(path.LastIndexOf('/') + 1)));
                    return SignUp(request, true);
                }

                switch (path)
                {
                    case "signin":
                        return SignIn(request);
                    case "signup":
                        return SignUp(request, true);
                    case "signup/generic":
                        return SignUp(request, false);
                    case "version":
                        return Reply(new Dictionary<string, object> { { "Version", Version } });
                    case "download":
                        return new Response { ContentType = "application/octet-stream", Body = Download };
                    case "providers/getProvidersInfo":
                        return Reply(ProvidersInfo);
                    case "captcha":
                        return Captcha();
                    case "textAd":
                        return TextAd(request["query"]);
                    case "logs/crashReport":
                        CrashReports.Add(ToDictionary(request));
                        return Reply(null);
                }

                Account account = SignedIn(request);
                if (account == null)
                {
                    return Failure(NOT_SIGNED_IN);
                }

                switch (path)
                {
                    case "signout":
                        m_sessions.Remove(Session(request));
                        return Reply(null);
                    case "account/changeemail":
                        account.Email = request["email"];
                        return Reply(null);
                    case "account/changepw":
                        return ChangePassword(account, request);
                    case "account/invite":
                        Invitations.Add(ToDictionary(request));
                        return Reply(null);
                    case "account/sendEmail":
                        Emails.Add(ToDictionary(request));
                        return Reply(null);
                    case "logs/bulkEvents":
                        Logs.AddRange(JsonMapper.ToObject<string[]>(request["json"]));
                        return Reply(null);
                }

                if (path.StartsWith("logs/"))
                {
                    Logs.Add(request.Url.PathAndQuery.TrimStart('/'));
                    return Reply(null);
                }
            }

            return Response.Text(404, "text/plain", "No such action");
        }

        /// <summary>
        /// The expressions the Google and Crestock clients read the stand-in's pages with.
        /// </summary>
        private static Dictionary<string, object> ProvidersInfo
        {
            get
            {
                return new Dictionary<string, object>
                {
                    { "GoogleImageRegex", GoogleSite.IMAGE_REGEX },
                    { "GoogleLastResultRegex", GoogleSite.LAST_RESULT_REGEX },
                    { "GoogleTotalResultsRegex", GoogleSite.TOTAL_RESULTS_REGEX },
                    { "GoogleDidYouMeanRegex", GoogleSite.DID_YOU_MEAN_REGEX },
                    { "GoogleRelatedSearchRegex", GoogleSite.RELATED_SEARCH_REGEX },
                    { "GoogleRelatedSearchesRegex", GoogleSite.RELATED_SEARCHES_REGEX },
                    { "CrestockImageRegex", CrestockSite.IMAGE_REGEX },
                    { "CrestockTotalResultsRegex", CrestockSite.TOTAL_RESULTS_REGEX }
                };
            }
        }

        private Response SignIn(Request request)
        {
            Account account;
            if (!m_accounts.TryGetValue(request["user_name"] ?? string.Empty, out account))
            {
                return Failure(USER_NAME_INVALID);
            }
            if (account.Password != request["password"])
            {
                return Failure(PASSWORD_INVALID);
            }

            string session = Guid.NewGuid().ToString("N");
            m_sessions[session] = account;
            // InvitationsLeft is always 5 here, whatever invitations the account has sent.
            Response response = Reply(new Dictionary<string, object>
            {
                { "UserId", account.Id.ToString() },
                { "UserName", account.UserName },
                { "InvitationsLeft", 5 }
            });
            response.Headers["Set-Cookie"] = SESSION_COOKIE + "=" + session + "; path=/";
            return response;
        }

        /// <param name="isFull">Whether it is the sign-up with a real name, e-mail and repeated
        /// password, rather than the generic one</param>
        private Response SignUp(Request request, bool isFull)
        {
            string userName = request["user_name"];
            if (string.IsNullOrEmpty(userName) || m_accounts.ContainsKey(userName))
            {
                return Failure(USER_NAME_INVALID);
            }
            if (string.IsNullOrEmpty(request["password"]) || (isFull && request["password"] != request["password2"]))
            {
                return Failure(PASSWORD_INVALID);
            }

            m_accounts[userName] = new Account
            {
                Id = m_accounts.Count + 1,
                UserName = userName,
                Password = request["password"],
                RealName = request["real_name"],
                Email = request["email"]
            };
            return Reply(null);
        }

        private Response ChangePassword(Account account, Request request)
        {
            if (account.Password != request["current_password"] || request["password"] != request["password2"])
            {
                return Failure(PASSWORD_INVALID);
            }
            account.Password = request["password"];
            return Reply(null);
        }

        /// <summary>
        /// The ad that goes with the query's first word.
        /// </summary>
        private Response TextAd(string query)
        {
            // A made-up ad: a blank or missing query uses the word "pictures".
            string word = (query ?? string.Empty).Split(' ').FirstOrDefault(w => w.Length > 0) ?? "pictures";
            return Reply(new Dictionary<string, object>
            {
                { "title", "Prints of " + word },
                { "desc1", "Your " + word + " pictures printed on canvas" },
                { "desc2", "Delivered in a week" },
                { "dispurl", "www.prints.example" },
                { "url", "http://www.prints.example/?q=" + HttpUtility.UrlEncode(word) },
                { "dir", "ltr" }
            });
        }

        /// <summary>
        /// A picture of a random code, with a new session cookie.
        /// </summary>
        private Response Captcha()
        {
            // The code and the session cookie sent with it are never stored, so no later request
            // checks what was typed.
            string code = new Random().Next(10000, 99999).ToString();
            using (var bitmap = new Bitmap(120, 40))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericMonospace, 18))
            using (var stream = new MemoryStream())
            {
                graphics.Clear(Color.White);
                graphics.DrawString(code, font, Brushes.Black, 10, 8);
                bitmap.Save(stream, ImageFormat.Png);

                string session = Guid.NewGuid().ToString("N");
                var response = new Response { ContentType = "image/png", Body = stream.ToArray() };
                response.Headers["Set-Cookie"] = SESSION_COOKIE + "=" + session + "; path=/";
                return response;
            }
        }

        private Account SignedIn(Request request)
        {
            Account account;
            string session = Session(request);
            return session != null && m_sessions.TryGetValue(session, out account) ? account : null;
        }

        /// <summary>
        /// The session of the Cookie header, which the client sends back as the whole
        /// Set-Cookie value it got, attributes included.
        /// </summary>
        private static string Session(Request request)
        {
            string cookie;
            if (!request.Headers.TryGetValue("Cookie", out cookie))
            {
                return null;
            }
            foreach (string part in cookie.Split(';'))
            {
                string[] pair = part.Trim().Split('=');
                if (pair.Length == 2 && pair[0] == SESSION_COOKIE)
                {
                    return pair[1];
                }
            }
            return null;
        }

        private static Dictionary<string, string> ToDictionary(Request request)
        {
            return request.Parameters.AllKeys.Where(key => key != null).ToDictionary(key => key, key => request[key]);
        }

        private static Response Failure(int errorCode)
        {
            return Response.Text("application/json", JsonMapper.ToJson(new Dictionary<string, object> { { "Success", false }, { "ErrorCode", errorCode } }));
        }

        private static Response Reply(Dictionary<string, object> values)
        {
            var reply = new Dictionary<string, object> { { "Success", true }, { "ErrorCode", NONE } };
            if (values != null)
            {
                foreach (KeyValuePair<string, object> value in values)
                {
                    reply[value.Key] = value.Value;
                }
            }
            return Response.Text("application/json", JsonMapper.ToJson(reply));
        }

        private class Account
        {
            public int Id { get; set; }
            public string UserName { get; set; }
            public string Password { get; set; }
            public string RealName { get; set; }
            public string Email { get; set; }
        }
    }
}
