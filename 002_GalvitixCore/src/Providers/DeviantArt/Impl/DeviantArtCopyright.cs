namespace Galvitix.Core.Providers.DeviantArt.Impl
{
    /// <summary>
    /// Represents a picture's copyright as defined by DeviantArt.
    /// </summary>
    internal class DeviantArtCopyright
    {
        /// <summary>
        /// Gets or sets the Url of this copyright.
        /// </summary>
        public string Url
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Text of this copyright.
        /// </summary>
        public string Text
        {
            get;
            set;
        }
    }
}
