namespace Galvitix.Core.Web.WebService.Logs
{
    /// <summary>
    /// Logs main preview 
    /// </summary>
    internal class LogMainFloat : LogWidthHeightParams
    {
        #region Constructor
        /// <summary>
        /// Constructs <see cref="LogMainFloat"/>
        /// </summary>
        /// <param name="width">The preview window width</param>
        /// <param name="height">The preview window height</param>
        public LogMainFloat(string width, string height) :
            base(width, height)
        {
        }
        #endregion

        #region Protected properties
        /// <summary>
        /// Gets the relative URL for the logging preview window
        /// </summary>
        protected override string URL
        {
            // Width and height fill the placeholders in order, e.g. "800" and "600" give
            // width=800&height=600.
            get
            {
                return "logs/mainFloat?width={0}&height={1}";
            }
        }

        /// <summary>
        /// Gets the logging operation name, used for debugging
        /// </summary>
        protected override string Name
        {
            get
            {
                return "LogMainFloat";
            }
        }
        #endregion
    }
}
