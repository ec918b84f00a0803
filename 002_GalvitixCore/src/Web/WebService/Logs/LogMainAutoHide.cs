/*
 * Log request named LogMainAutoHide whose relative URL template takes the width as {0} and the
 * height as {1}.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogMainAutoHide : LogWidthHeightParams
    {
        public LogMainAutoHide(string width, string height)
            : base(width, height)
        {
        }

        protected override string URL
        {
            get { return "logs/mainAutoHide?width={0}&height={1}"; }
        }

        protected override string Name
        {
            get { return "LogMainAutoHide"; }
        }
    }
}
