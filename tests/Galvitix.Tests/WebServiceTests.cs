/*
 * Drives web-service actions against the fixture's server. It covers sign-up and sign-in, the
 * errors the server gives, an unreachable service and sign-out. It also covers actions that wait
 * for sign-in, queued bulk logs, and the version and provider regexes the service hands out.
 * WebServiceStatus holds the signed-in state for the whole process, so each test signs in for
 * itself instead of relying on another test's session. The server's lists of logs, invitations and
 * reports are read from their end, or from a count taken before the action. SignInAs supplies the
 * sign-in credentials directly.
 */
using System;
using System.Linq;
using System.Threading;
using Galvitix.Core.ConsoleInput;
using Galvitix.Core.Utils;
using Galvitix.Core.Web;
using Galvitix.Core.Web.WebService;
using Galvitix.Core.Web.WebService.Account;
using Galvitix.Core.Web.WebService.Logs;
using Galvitix.Core.Web.WebService.ProvidersInfo;
using StandIn;
using Xunit;

namespace Galvitix.Tests
{
    [Collection("stand-in")]
    public class WebServiceTests
    {
        private readonly StandInFixture m_standIn;

        public WebServiceTests(StandInFixture standIn)
        {
            m_standIn = standIn;
        }

        /// <summary>
        /// Signs up a new anonymous account and signs in with it, as ApplicationController does
        /// at start.
        /// </summary>
        internal static WebServiceSignInResponse SignUpAndSignIn()
        {
            // GUID-based names give a fresh account each time, so no account from an earlier run
            // interferes.
            string userName = GUIDUtil.CreateGUIDWithoutHyphensAndFirstCharLetter();
            string password = GUIDUtil.CreateGUIDWithoutHyphensAndFirstCharLetter();
            var signUp = new SignUpGeneric { UserName = userName, Password = password };
            Assert.True(signUp.InternalExecute().Success);
            return new SignInAs(userName, password).Execute();
        }

        [Fact]
        public void SignUpThenSignInGivesTheServersUserAndASession()
        {
            WebServiceSignInResponse response = SignUpAndSignIn();

            Assert.True(response.Success);
            // The server's user id comes back as a positive number in string form.
            Assert.True(int.Parse(response.UserId) > 0);
            // An action that needs a session succeeds, and the server's last log entry is that
            // action's path.
            Assert.True(new LogSearchOptionsOpened().InternalExecute().Success);
            Assert.Equal("logs/searchOptionsOpened", m_standIn.Server.WebService.Logs.Last());
        }

        [Fact]
        public void SignInFailsWithTheErrorTheServerGives()
        {
            WebServiceSignInResponse signedIn = SignUpAndSignIn();

            // A known user with a wrong password and an unknown user give different error codes.
            Assert.Equal(ErrorCode.PasswordInvalid, new SignInAs(signedIn.UserName, "wrong").Execute().ErrorCode);
            Assert.Equal(ErrorCode.UserNameInvalid, new SignInAs("nobody", "wrong").Execute().ErrorCode);
        }

        [Fact]
        public void AnUnreachableServiceGivesServiceUnavailable()
        {
            // Port 0 lets the system pick a free port; stopping the server right away leaves
            // nothing listening on it.
            var stopped = new StandInServer(0, StandInFixture.CatalogueFile);
            stopped.Start();
            StandInFixture.UseProxy(stopped.Port);
            stopped.Stop();
            try
            {
                // The refused connection gives a response with ServiceUnavailable rather than an
                // exception.
                WebServiceResponse response = new GetVersion().InternalExecute();

                Assert.False(response.Success);
                Assert.Equal(ErrorCode.ServiceUnavailable, response.ErrorCode);
            }
            finally
            {
                // The proxy setting is global, so it is pointed back at the shared server even
                // when an assertion fails.
                StandInFixture.UseProxy(m_standIn.Server.Port);
            }
        }

        [Fact]
        public void AfterSignOutAnActionGivesNotSignedInAndRaisesTheSignOut()
        {
            SignUpAndSignIn();
            Assert.True(new SignOut().InternalExecute().Success);
            int signOuts = 0;
            // The handler is subscribed after SignOut, so only the sign-out raised by the failed
            // action is counted.
            Action signedOut = () => signOuts++;
            WebServiceStatus.UserSignedOut += signedOut;
            try
            {
                WebServiceResponse response = new LogSearchOptionsOpened().InternalExecute();

                Assert.Equal(ErrorCode.NotSignedIn, response.ErrorCode);
                Assert.False(WebServiceStatus.IsSignedIn);
                Assert.Equal(1, signOuts);
            }
            finally
            {
                WebServiceStatus.UserSignedOut -= signedOut;
            }
        }

        /// <summary>
        /// Ends with Shutdown, which releases for good whatever waits for sign-in.
        /// </summary>
        [Fact]
        public void ActionsWaitForSignInAndBulkLogsArriveInOrderWhenSent()
        {
            // Forcing the signed-out state makes the invite wait instead of running.
            WebServiceStatus.IsSignedIn = false;
            var completed = new ManualResetEvent(false);
            WebServiceResponse invited = null;
            var invite = new Invite("Ann", "a@b.example;sep;c@d.example", "Look");
            invite.ActionCompleted += response =>
            {
                invited = response;
                completed.Set();
            };
            invite.ExecuteAsync();

            // No completion within half a second shows that the action is waiting.
            Assert.False(completed.WaitOne(500));
            // Signing in releases the waiting action, which must then finish within 10 seconds.
            SignUpAndSignIn();
            Assert.True(completed.WaitOne(10000));
            Assert.True(invited.Success);
            // The address string reaches the server unchanged.
            Assert.Equal("a@b.example;sep;c@d.example", m_standIn.Server.WebService.Invitations.Last()["email"]);

            WebService.FireBulkEvents();
            // The count taken here marks where this test's logs begin on the server.
            int logs = m_standIn.Server.WebService.Logs.Count;
            new LogSearch("red rose", "Google", false, "").ExecuteBulk();
            new LogMainDock("10", "20").ExecuteBulk();

            // The plugin ignores an unknown command and, on bulk, sends the queued logs in the
            // order they were queued.
            Assert.False(ConsolePlugin.Instance.Handle("nonsense"));
            Assert.True(ConsolePlugin.Instance.Handle("bulk"));
            // Query values are URL-encoded, so the space becomes %20, and false is sent as 0.
            Assert.Equal(new[] { "logs/search?query=red%20rose&provider=Google&is_advanced=0&additional_info=&viewed_results=0", "logs/mainDock?width=10&height=20" },
                m_standIn.Server.WebService.Logs.Skip(logs));

            new LogMainHidden().ExecuteBulk();
            // Shutdown sends what is still queued, so the last log is the one queued just before
            // it.
            WebService.Shutdown();
            Assert.Equal("logs/mainHidden", m_standIn.Server.WebService.Logs.Last());
        }

        [Fact]
        public void QueuedLogsAreSentWhileTheProgramRuns()
        {
            SignUpAndSignIn();
            int logs = m_standIn.Server.WebService.Logs.Count;
            new LogMainHidden().ExecuteBulk();

            // No command sends the log here: the queued log must reach the server on its own
            // within a minute.
            Assert.True(SpinWait.SpinUntil(() => m_standIn.Server.WebService.Logs.Count > logs, TimeSpan.FromMinutes(1)));
            Assert.Equal("logs/mainHidden", m_standIn.Server.WebService.Logs.Last());
        }

        [Fact]
        public void TheServiceHandsOutItsVersionAndTheProviderRegexes()
        {
            WebServiceVersionResponse version = new GetVersion().GetVersionNow();
            WebServiceGetProvidersInfoResponse providersInfo = new GetProvidersInfo().GetProvidersInfoNow();

            Assert.Equal(m_standIn.Server.WebService.Version, version.Version);
            Assert.Equal(GoogleSite.IMAGE_REGEX, providersInfo.GoogleImageRegex);
            Assert.Equal(CrestockSite.TOTAL_RESULTS_REGEX, providersInfo.CrestockTotalResultsRegex);
        }

        /// <summary>
        /// SignIn's request with the credentials given: SignIn reads them from AppSettings, which
        /// can't load under Mono. Like SignIn, it keeps the session and sets the signed-in state.
        /// </summary>
        private class SignInAs : WebService
        {
            private readonly string m_userName;
            private readonly string m_password;

            public SignInAs(string userName, string password)
            {
                m_userName = userName;
                m_password = password;
            }

            /// <summary>
            /// Placeholders 0, 1 and 2 take the user name, the password and the current version in
            /// InternalExecute.
            /// </summary>
            protected override string URL
            {
                get { return "signin?user_name={0}&password={1}&version={2}"; }
            }

            protected override string Name
            {
                get { return "SignInAs"; }
            }

            /// <summary>
            /// The cast holds because InternalExecute always builds a WebServiceSignInResponse.
            /// </summary>
            public WebServiceSignInResponse Execute()
            {
                return (WebServiceSignInResponse)InternalExecute();
            }

            public override WebServiceResponse InternalExecute()
            {
                // The signed-in state follows Success, so a failed sign-in leaves WebServiceStatus
                // signed out.
                WebServiceSignInResponse response = GetResponseFromUrlFormat<WebServiceSignInResponse>(true, URL, m_userName, m_password, VersionUtil.CurrentVersion.ToString());
                WebServiceStatus.IsSignedIn = response.Success;
                return response;
            }
        }
    }

    /// <summary>
    /// The console's one general plugin: the plugin fills a static table, so only one may exist.
    /// </summary>
    internal static class ConsolePlugin
    {
        /// <summary>
        /// Created once, on the first use of ConsolePlugin, and shared by every test that reaches
        /// the console.
        /// </summary>
        public static readonly GeneralInputHandlerPlugin Instance = new GeneralInputHandlerPlugin();
    }
}
