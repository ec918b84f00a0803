/*
 * Web service call that submits a new email address by formatting it into the request URL and
 * returns the base response type.
 */
namespace Galvitix.Core.Web.WebService.Account
{
    internal class ChangeEmail : WebService
    {
        private readonly string m_email;

        public ChangeEmail(string email)
        {
            m_email = email;
        }

        /// <summary>
        /// The placeholder receives m_email through GetResponseFromUrlFormat.
        /// </summary>
        protected override string URL => "account/changeemail?email={0}";


        protected override string Name => "ChangeEmail";

        protected override bool SupportsBulk => false;

        public override WebServiceResponse InternalExecute()
        {
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, m_email);
        }
    }
}
