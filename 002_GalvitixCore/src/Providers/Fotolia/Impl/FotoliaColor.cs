namespace Galvitix.Core.Providers.Fotolia.Impl
{
    /// <summary>
    /// A color entry that can hold nested sub colors.
    /// </summary>
    internal class FotoliaColor
    {
        /// <summary>
        /// Gets or sets the Id of the color
        /// </summary>
        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the Code of the color
        /// </summary>
        public string Code
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets sub colors
        /// </summary>
        public FotoliaColor[] SubColors
        {
            get;
            set;
        }

        /// <summary>
        /// Default Constructor
        /// </summary>
        public FotoliaColor()
        {
            // SubColors starts as an empty array, so callers can iterate it without a null check
            // unless it is reassigned.
            SubColors = new FotoliaColor[0];
        }
    }
}
