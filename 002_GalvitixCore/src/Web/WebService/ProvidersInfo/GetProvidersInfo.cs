/*
 * Fetches provider information from the server with no parameters. Its overrides mark the call as
 * neither bulk-capable nor requiring sign-in. GetProvidersInfoNow runs InternalExecute directly
 * and returns the typed response.
 */
namespace Galvitix.Core.Web.WebService.ProvidersInfo
{
    class GetProvidersInfo : WebService
    {
        protected override string URL
        {
            get { return "providers/getProvidersInfo"; }
        }

        protected override string Name
        {
            get { return "GetProvidersInfo"; }
        }

        protected override bool SupportsBulk
        {
            get { return false; }
        }

        protected override bool RequiresSignIn
        {
            get { return false; }
        }

        public override WebServiceResponse InternalExecute()
        {
            // The array is empty because the URL has no placeholders. The type argument makes the
            // response a WebServiceGetProvidersInfoResponse.
            return GetResponseFromUrlFormat<WebServiceGetProvidersInfoResponse>(URL, new string[0]);
        }

        public WebServiceGetProvidersInfoResponse GetProvidersInfoNow()
        {
            // The cast depends on InternalExecute requesting WebServiceGetProvidersInfoResponse.
            return (WebServiceGetProvidersInfoResponse)InternalExecute();
        }
    }
}
