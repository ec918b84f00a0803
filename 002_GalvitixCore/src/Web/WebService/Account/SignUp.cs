/*
 * Sends a sign-up request: the constructor stores the six form values and InternalExecute
 * substitutes them, in order, into the URL template and returns the resulting WebServiceResponse.
 */
namespace Galvitix.Core.Web.WebService.Account
{
    internal class SignUp : WebService
    {
        protected string m_userName;
        protected string m_password;
        protected readonly string m_realName;
        protected readonly string m_email;
        protected readonly string m_password2;
        protected readonly string m_captcha;

        public SignUp(string userName, string realName, string email, string password, string password2, string captcha)
        {
            m_userName = userName;
            m_realName = realName;
            m_email = email;
            m_password = password;
            m_password2 = password2;
            m_captcha = captcha;
        }

        protected override string URL
        {
            get
            {
                // Placeholders {0} to {5} must stay in the same order as the arguments passed in
                // InternalExecute: user name, real name, email, password, second password,
                // captcha.
                return @"signup?user_name={0}&real_name={1}&email={2}&password={3}&password2={4}&captcha={5}";
            }
        }

        protected override string Name
        {
            get
            {
                return "SignUp";
            }
        }

        /// <summary>
        /// Tells the base class that this call does not support bulk sending; the property below
        /// likewise says it does not require a sign-in.
        /// </summary>
        protected override bool SupportsBulk
        {
            get
            {
                return false;
            }
        }
        
        protected override bool RequiresSignIn
        {
            get
            {
                return false;
            }
        }

        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, m_userName, m_realName, m_email, m_password, m_password2, m_captcha);
        }
    }
}
