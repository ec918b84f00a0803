/*
 * Logs a change of picture size. The constructor turns the size into text once, and
 * InternalExecute puts that text into the {0} slot of the path.
 */
using Galvitix.Core.Pictures;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Web.WebService.Logs
{
    internal class LogSizeChanged : WebService
    {
        #region C'tor

        public LogSizeChanged(Size size)
        {
            Size = EnumUtil.EnumToString(size);
        }

        #endregion

        #region Public properties

        protected override string URL
        {
            get
            {
                return "logs/sizeChanged?size={0}";
            }
        }

        protected override string Name
        {
            get
            {
                return "LogSizeChanged";
            }
        }

        public string Size { get; private set; }

        #endregion

        #region WebService overridden methods

        public override WebServiceResponse InternalExecute()
        {
            // For a size whose EnumUtil text is Small, the request path becomes
            // logs/sizeChanged?size=Small.
            return GetResponseFromUrlFormat<WebServiceResponse>(URL, Size);
        }
        #endregion
    }
}
