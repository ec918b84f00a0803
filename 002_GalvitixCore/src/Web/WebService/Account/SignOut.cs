/*
 * Calls the signout service and, when it reports success, marks the client signed out and clears
 * the stored session cookie.
 */
namespace Galvitix.Core.Web.WebService.Account
{
    internal class SignOut : WebService
    {
        private readonly string m_sessionCookie;

        #region C'tor

        public SignOut()
        {

        }

        public SignOut(string sessionCookie)
        {
            m_sessionCookie = sessionCookie;
        }
        
        #endregion

        #region Public properties

        protected override string URL
        {
            get
            {
                return "signout";
            }
        }

        protected override string Name
        {
            get
            {
                return "SignOut";
            }
        }

        protected override bool SupportsBulk
        {
            get
            {
                return false;
            }
        }
        
        #endregion

        #region WebService overridden methods

        public override WebServiceResponse InternalExecute()
        {
            WebServiceResponse response;
            // A cookie given to the constructor is sent explicitly. The parameterless constructor
            // leaves it null, so the overload without a cookie is used.
            if (m_sessionCookie != null)
            {
                response = GetResponseFromUrl<WebServiceResponse>(URL, m_sessionCookie, false);
            }
            else
            {
                response = GetResponseFromUrl<WebServiceResponse>(URL, false);
            }

            // On failure, the signed-in state and the cookie are left as they were.
            if (response.Success)
            {
                WebServiceStatus.IsSignedIn = false;
                SessionCookie = null;
            }

            return response;
        }
        
        #endregion
    }
}
