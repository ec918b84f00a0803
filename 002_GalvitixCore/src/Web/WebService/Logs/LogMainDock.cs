/*
 * Log call that passes width and height strings to its base and names a URL template with width
 * and height placeholders.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogMainDock : LogWidthHeightParams
    {
        public LogMainDock(string width, string height)
            : base(width, height)
        {

        }

        protected override string URL
        {
            get { return "logs/mainDock?width={0}&height={1}"; }
        }

        protected override string Name
        {
            get { return "LogMainDock"; }
        }
    }
}
