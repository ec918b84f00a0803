/*
 * Parameterless logging call that reports a saved picture by giving LogNoParams its relative URL
 * and name.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogPictureSaved : LogNoParams
    {
        protected override string URL
        {
            get { return "logs/pictureSaved"; }
        }

        protected override string Name
        {
            get { return "LogPictureSaved"; }
        }
    }
}
