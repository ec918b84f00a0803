/*
 * Sends the logs/previewFloat call. The width and height arrive as strings and are handed to
 * LogWidthHeightParams, so only the path and the name are set here.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogPreviewFloat : LogWidthHeightParams
    {
        public LogPreviewFloat(string width, string height)
            : base(width, height)
        {
        }

        protected override string URL
        {
            // The width and height fill {0} and {1} in that order.
            get { return "logs/previewFloat?width={0}&height={1}"; }
        }

        protected override string Name
        {
            get { return "LogPreviewFloat"; }
        }
    }
}
