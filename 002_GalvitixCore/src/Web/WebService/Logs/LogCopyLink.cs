/*
 * Parameterless log call that gives its base the relative endpoint "logs/copyLink" and the name
 * "LogCopyLink".
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogCopyLink : LogNoParams
    {
        protected override string URL
        {
            get { return "logs/copyLink"; }
        }

        protected override string Name
        {
            get { return "LogCopyLink"; }
        }
    }
}
