/*
 * Sends the logs/lightbox/lightboxClosed call, which has no parameters. Only the path and the name
 * are set here; LogNoParams does the rest.
 */
namespace Galvitix.Core.Web.WebService.Logs.Lightbox
{
    internal class LogLightboxClosed : LogNoParams
    {
        protected override string URL
        {
            get { return "logs/lightbox/lightboxClosed"; }
        }

        protected override string Name
        {
            get { return "LogLightboxClosed"; }
        }
    }
}
