/*
 * Sends the logs/searchOptionsClosed call, which has no parameters. Only the path and the name are
 * set here; LogNoParams does the rest.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogSearchOptionsClosed : LogNoParams
    {
        protected override string URL
        {
            get { return "logs/searchOptionsClosed"; }
        }

        protected override string Name
        {
            get { return "LogSearchOptionsClosed"; }
        }
    }
}
