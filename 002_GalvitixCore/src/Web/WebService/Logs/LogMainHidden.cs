/*
 * Parameterless log call that supplies only a fixed relative URL and a name to its base class.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogMainHidden : LogNoParams
    {
        protected override string URL
        {
            get
            {
                return "logs/mainHidden";
            }
        }

        protected override string Name
        {
            get
            {
                return "LogMainHidden";
            }
        }
    }
}
