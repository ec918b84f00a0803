/*
 * Wraps one account/sendEmail call. The constructor stores the sender's real name, the recipient,
 * the message and the picture URL. InternalExecute fills them into the four placeholders of the
 * URL template and returns the service's response.
 */
namespace Galvitix.Core.Web.WebService.Account
{
    /// <summary>
    /// Sends a picture by e-mail, like <see cref="Invite"/> sends an invitation.
    /// </summary>
    class SendEmail : WebService
    {
        public SendEmail(string senderRealName, string email, string personalMessage, string pictureUrl)
        {
            SenderRealName = senderRealName;
            Emails = email;
            PersonalMessage = personalMessage;
            PictureUrl = pictureUrl;
        }

        protected override string URL
        {
            get { return "account/sendEmail?sender_real_name={0}&email={1}&personal_message={2}&picture_url={3}"; }
        }

        protected override string Name
        {
            get { return "SendEmail"; }
        }

        public string SenderRealName { get; private set; }
        public string Emails { get; private set; }
        public string PersonalMessage { get; private set; }
        public string PictureUrl { get; private set; }

        public override WebServiceResponse InternalExecute()
        {
            // The argument order must match {0} to {3} in URL. Swapping two arguments would send
            // each value under the other's query name.
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, SenderRealName, Emails, PersonalMessage, PictureUrl);
        }
    }
}
