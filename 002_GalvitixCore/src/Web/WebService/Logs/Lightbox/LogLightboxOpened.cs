/*
 * Parameterless log call for the lightbox opening, supplying only a fixed relative URL and a name;
 * LightboxManager.LightboxOpened sends it.
 */
namespace Galvitix.Core.Web.WebService.Logs.Lightbox
{
    internal class LogLightboxOpened : LogNoParams
    {
        protected override string URL
        {
            get
            {
                return "logs/lightbox/lightboxOpened";
            }
        }

        protected override string Name
        {
            get
            {
                return "LogLightboxOpened";
            }
        }
    }
}
