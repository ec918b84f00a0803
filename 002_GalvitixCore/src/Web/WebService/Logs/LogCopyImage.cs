/*
 * Parameterless logging call that reports an image copy by giving LogNoParams its relative URL and
 * name.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogCopyImage : LogNoParams
    {
        protected override string URL
        {
            get { return "logs/copyImage"; }
        }

        protected override string Name
        {
            get { return "LogCopyImage"; }
        }
    }
}
