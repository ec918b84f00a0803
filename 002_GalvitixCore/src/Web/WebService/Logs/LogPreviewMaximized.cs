/*
 * A log request whose URL template has width and height placeholders, in the same order the
 * constructor passes them to its base.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogPreviewMaximized : LogWidthHeightParams
    {
        public LogPreviewMaximized(string width, string height) : base(width, height)
        {
        }

        protected override string URL
        {
            get { return "logs/previewMaximized?width={0}&height={1}"; }
        }

        protected override string Name
        {
            get { return "LogPreviewMaximized"; }
        }
    }
}
