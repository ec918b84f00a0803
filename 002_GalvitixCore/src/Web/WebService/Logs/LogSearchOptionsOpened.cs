/*
 * Logs that search options were opened by supplying only the service path and name; everything
 * else comes from LogNoParams.
 */
namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogSearchOptionsOpened : LogNoParams
    {
        #region Public properties

        protected override string URL
        {
            get
            {
                return "logs/searchOptionsOpened";
            }
        }

        protected override string Name
        {
            get
            {
                return "LogSearchOptionsOpened";
            }
        } 
        
        #endregion
    }
}
