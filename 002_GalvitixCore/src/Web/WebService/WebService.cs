using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using LitJson;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;
using Galvitix.Core.Web.WebService.Logs;

namespace Galvitix.Core.Web.WebService
{
    /// <summary>
    /// Base of every web service action. An action builds its relative URL in InternalExecute;
    /// the reply is one JSON object whose keys are the response's property names. The session is
    /// the cookie the server set at sign-in, sent back with every request.
    /// </summary>
    internal abstract class WebService
    {
        protected enum Method
        {
            GET,
            POST
        }

        #region Fields

        /// <summary>
        /// How often, in milliseconds, the queued actions are sent while the program runs
        /// </summary>
        private const int BULK_INTERVAL = 30000;

        private static readonly object ms_bulkLock = new object();

        /// <summary>
        /// The relative URLs of the actions queued by ExecuteBulk, oldest first.
        /// </summary>
        private static readonly List<string> ms_bulkEvents = new List<string>();

        private static readonly ManualResetEvent ms_shutdownInvoked = new ManualResetEvent(false);

        private static readonly Timer ms_bulkTimer = new Timer(state => FireBulkEvents(), null, BULK_INTERVAL, BULK_INTERVAL);

        /// <summary>
        /// Set while InternalExecute runs for ExecuteBulk: the URL it builds is queued instead of
        /// requested.
        /// </summary>
        private bool m_isQueuingBulk;

        #endregion

        #region Events

        /// <summary>
        /// Raised by ExecuteAsync on its worker thread, never on the GUI thread.
        /// </summary>
        public event Action<WebServiceResponse> ActionCompleted;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the URL relative to the web service, with {n} for each argument
        /// </summary>
        protected abstract string URL { get; }

        /// <summary>
        /// Gets the name of the action, used for debugging
        /// </summary>
        protected abstract string Name { get; }

        /// <summary>
        /// Gets whether ExecuteBulk may queue the action and send it later with others
        /// </summary>
        protected virtual bool SupportsBulk
        {
            get { return true; }
        }

        /// <summary>
        /// Gets whether the action waits until the user is signed in
        /// </summary>
        protected virtual bool RequiresSignIn
        {
            get { return true; }
        }

        /// <summary>
        /// The raw Set-Cookie value of the signed in session, sent back as the Cookie header
        /// </summary>
        protected static string SessionCookie { get; set; }

        /// <summary>
        /// The request being made
        /// </summary>
        protected HttpWebRequest WebRequestInstance { get; set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Performs the action now, on the calling thread.
        /// </summary>
        public abstract WebServiceResponse InternalExecute();

        /// <summary>
        /// Performs the action on a worker thread and raises ActionCompleted there.
        /// </summary>
        public void ExecuteAsync()
        {
            new Thread(() =>
            {
                WebServiceResponse response = Execute();
                if (ActionCompleted != null)
                {
                    ActionCompleted(response);
                }
            }) { IsBackground = true, Name = Name }.Start();
        }

        /// <summary>
        /// Performs the action on a worker thread; its reply is not looked at.
        /// </summary>
        public void ExecuteAndForget()
        {
            new Thread(() => Execute()) { IsBackground = true, Name = Name }.Start();
        }

        /// <summary>
        /// Queues the action, to be sent with the others in one LogBulkEvents every BULK_INTERVAL,
        /// or at once by FireBulkEvents or Shutdown. An action that doesn't support bulking is
        /// performed at once instead.
        /// </summary>
        public void ExecuteBulk()
        {
            if (!SupportsBulk)
            {
                ExecuteAndForget();
                return;
            }

            m_isQueuingBulk = true;
            try
            {
                InternalExecute();
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught while trying to queue web service action {0}", Name), ex);
                }
            }
            finally
            {
                m_isQueuingBulk = false;
            }
        }

        /// <summary>
        /// Sends the queued actions now, as one LogBulkEvents, on the calling thread.
        /// </summary>
        public static void FireBulkEvents()
        {
            string[] events;
            lock (ms_bulkLock)
            {
                events = ms_bulkEvents.ToArray();
                ms_bulkEvents.Clear();
            }

            if (events.Length == 0)
            {
                return;
            }

            if (Log.Debug())
            {
                Log.Debug("Sending {0} bulk events", events.Length);
            }

            ((WebService)new LogBulkEvents(JsonMapper.ToJson(events))).Execute();
        }

        /// <summary>
        /// Sends what is queued and releases the actions that wait for sign-in.
        /// </summary>
        public static void Shutdown()
        {
            ms_shutdownInvoked.Set();
            FireBulkEvents();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Aborts the request being made, if any
        /// </summary>
        protected void Abort()
        {
            HttpWebRequest request = WebRequestInstance;
            if (request != null)
            {
                request.Abort();
            }
        }

        protected T GetResponseFromUrlFormat<T>(string urlFormat, params string[] args) where T : WebServiceResponse, new()
        {
            return GetResponseFromUrlFormat<T>(false, urlFormat, Method.GET, args);
        }

        /// <param name="keepSessionCookie">Whether the cookie of the reply becomes the session</param>
        protected T GetResponseFromUrlFormat<T>(bool keepSessionCookie, string urlFormat, params string[] args) where T : WebServiceResponse, new()
        {
            return GetResponseFromUrlFormat<T>(keepSessionCookie, urlFormat, Method.GET, args);
        }

        /// <summary>
        /// Fills the arguments, URL-escaped, into the relative URL and requests it.
        /// </summary>
        protected T GetResponseFromUrlFormat<T>(bool keepSessionCookie, string urlFormat, Method method, params string[] args) where T : WebServiceResponse, new()
        {
            string url = string.Format(urlFormat, args.Select(arg => (object)Uri.EscapeDataString(arg ?? string.Empty)).ToArray());
            return GetResponse<T>(url, SessionCookie, keepSessionCookie, method);
        }

        protected T GetResponseFromUrl<T>(string url, bool keepSessionCookie) where T : WebServiceResponse, new()
        {
            return GetResponse<T>(url, SessionCookie, keepSessionCookie, Method.GET);
        }

        /// <summary>
        /// Requests the relative URL with the given session cookie instead of the stored one.
        /// </summary>
        protected T GetResponseFromUrl<T>(string url, string sessionCookie, bool keepSessionCookie) where T : WebServiceResponse, new()
        {
            return GetResponse<T>(url, sessionCookie, keepSessionCookie, Method.GET);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Waits for sign-in when the action requires it, then performs it.
        /// </summary>
        private WebServiceResponse Execute()
        {
            if (RequiresSignIn)
            {
                WaitHandle.WaitAny(new WaitHandle[] { WebServiceStatus.SignedInEvent, ms_shutdownInvoked });
            }

            try
            {
                return InternalExecute();
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught while trying to execute web service action {0}", Name), ex);
                }
                return new WebServiceResponse { Success = false };
            }
        }

        /// <summary>
        /// Never returns null: a reply that can't be read is unsuccessful, and an unreachable
        /// service gives ServiceUnavailable.
        /// </summary>
        private T GetResponse<T>(string url, string sessionCookie, bool keepSessionCookie, Method method) where T : WebServiceResponse, new()
        {
            if (m_isQueuingBulk)
            {
                lock (ms_bulkLock)
                {
                    ms_bulkEvents.Add(url);
                }
                return new T { Success = true };
            }

            string requestUrl = WebServiceStatus.WebServiceURL + url;
            if (Log.Debug())
            {
                Log.Debug("WebService {0}: {1} {2}, Cookie = {3}", Name, method, requestUrl, sessionCookie != null ? "(set)" : "(none)");
            }

            var response = new T { Success = false };
            string body = null;
            try
            {
                string query = null;
                if (method == Method.POST && requestUrl.Contains("?"))
                {
                    // A POST carries its arguments as a form body.
                    query = requestUrl.Substring(requestUrl.IndexOf('?') + 1);
                    requestUrl = requestUrl.Substring(0, requestUrl.IndexOf('?'));
                }

                WebRequestInstance = (HttpWebRequest)WebRequest.Create(requestUrl);
                WebRequestInstance.Method = method.ToString();
                WebRequestInstance.UserAgent = WebUtil.UserAgent;
                if (sessionCookie != null)
                {
                    WebRequestInstance.Headers.Add(HttpRequestHeader.Cookie, sessionCookie);
                }

                if (query != null)
                {
                    byte[] data = Encoding.UTF8.GetBytes(query);
                    WebRequestInstance.ContentType = "application/x-www-form-urlencoded";
                    WebRequestInstance.ContentLength = data.Length;
                    using (Stream requestStream = WebRequestInstance.GetRequestStream())
                    {
                        requestStream.Write(data, 0, data.Length);
                    }
                }

                using (var httpResponse = (HttpWebResponse)WebRequestInstance.GetResponse())
                {
                    string cookie = httpResponse.GetResponseHeader("Set-Cookie");
                    if (keepSessionCookie && !StringUtil.IsWhitespaceOrNullOrBlank(cookie))
                    {
                        SessionCookie = cookie;
                    }

                    using (var reader = new StreamReader(httpResponse.GetResponseStream(), Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                }
            }
            catch (WebException ex)
            {
                if (Log.Warn())
                {
                    Log.Warn(string.Format("Web service {0} is unavailable: {1}", Name, requestUrl), ex);
                }
                response.ErrorCode = ErrorCode.ServiceUnavailable;
                return response;
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Failed getting response from: {0}", requestUrl), ex);
                }
                return response;
            }
            finally
            {
                WebRequestInstance = null;
            }

            try
            {
                response = JsonMapper.ToObject<T>(new JsonReader(body) { SkipNonMembers = true }) ?? response;
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Failed reading the reply of web service {0}: {1}", Name, body), ex);
                }
                response = new T { Success = false };
            }

            // A NotSignedIn reply clears the signed-in state and raises the sign-out event, upon
            // which the user signs in again.
            if (!response.Success && response.ErrorCode == ErrorCode.NotSignedIn)
            {
                WebServiceStatus.IsSignedIn = false;
                WebServiceStatus.SignedInUserId = 0;
                WebServiceStatus.SignedInUserName = String.Empty;

                WebServiceStatus.FireUserSignedOut();
            }

            return response;
        }

        #endregion
    }
}
