/*
 * Web service call that asks the server to send an invitation email. The inviter name, the email
 * text and the personal message fill the URL template in that order.
 */
namespace Galvitix.Core.Web.WebService.Account
{
    class Invite : WebService
    {
        public Invite(string inviterRealName, string email, string personalMessage)
        {
            InviterRealName = inviterRealName;
            Emails = email;
            PersonalMessage = personalMessage;
        }

        protected override string URL
        {
            // Placeholders {0} to {2} follow the array order in InternalExecute. send_email is
            // always 1.
            get { return "account/invite?inviter_real_name={0}&email={1}&personal_message={2}&send_email=1"; }
        }

        protected override string Name
        {
            get { return "Invite"; }
        }

        public string InviterRealName { get; private set; }
        public string Emails { get; private set; }
        public string PersonalMessage { get; private set; }

        public override WebServiceResponse InternalExecute()
        {
            // Emails is passed as a single string for the email parameter.
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, new string[] { InviterRealName, Emails, PersonalMessage });
        }
    }
}
