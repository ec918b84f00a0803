/*
 * Sends the logs/searchOptionsPresetSaved call, which has no parameters. Only the path and the
 * name are set here; LogNoParams does the rest.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogSearchOptionsPresetSaved : LogNoParams
    {
        protected override string URL
        {
            get { return "logs/searchOptionsPresetSaved"; }
        }

        protected override string Name
        {
            get { return "LogSearchOptionsPresetSaved"; }
        }
    }
}
