namespace Galvitix.Core.Web.WebService
{
    /// <summary>
    /// Returns a new Captcha to be used for reporting users.
    /// </summary>
    internal class GetCaptcha : ImageWebService
    {
        #region Protected properties
        /// <summary>
        /// Gets the <see cref="GetCaptcha"/> relative URL
        /// </summary>
        protected override string URL
        {
            get
            {
                return "captcha";
            }
        }

        /// <summary>
        /// Gets the <see cref="GetCaptcha"/> name, used for debugging
        /// </summary>
        protected override string Name
        {
            get
            {
                return "GetCaptcha";
            }
        }

        /// <summary>
        /// Gets whether <see cref="GetCaptcha"/> supports bulking
        /// </summary>
        protected override bool SupportsBulk
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Performs the actual <see cref="GetCaptcha"/> operation
        /// </summary>
        public override WebServiceResponse InternalExecute()
        {
            // Fetches the captcha image from the relative captcha URL with the default GET method.
            return GetResponseImageSourceFromUrl<WebServiceImageResponse>(URL);
        }
        #endregion
    }
}
