namespace Galvitix.Core.Web.WebService.Logs
{
    /// <summary>
    /// Creates <see cref="LogPreviewHidden"/>
    /// </summary>
    internal class LogPreviewHidden : LogNoParams
    {
        #region Protected properties

        /// <summary>
        /// Gets the <see cref="LogPreviewHidden"/> relative URL
        /// </summary>
        protected override string URL
        {
            // Relative to the web service base URL, which is prepended before the request.
            get
            {
                return "logs/previewHidden";
            }
        }

        /// <summary>
        /// Gets the <see cref="LogPreviewHidden"/> name, used for debugging
        /// </summary>
        protected override string Name
        {
            get
            {
                return "LogPreviewHidden";
            }
        }
        #endregion
    }
}
