/*
 * A parameterless log call that only overrides the URL and Name properties of its LogNoParams
 * base.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogCopyHTML : LogNoParams
    {
        #region Methods

        public LogCopyHTML()
        {
        }

        #endregion


        #region Props

        protected override string URL
        {
            get { return "logs/copyHTML"; }
        }

        protected override string Name
        {
            get { return "LogCopyHTML"; }
        }

        #endregion
    }
}
