namespace Galvitix.Core.Pictures
{
    /// <summary>
    /// License details for microstock pictures
    /// </summary>
    public class PictureMicrostockLicenseDetails
    {
        /// <summary>
        /// DPI in the current size
        /// </summary>
        public int Dpi
        {
            // Holds no rule of its own; all four values describe the one currently selected size,
            // so they are set together.
            get;
            set;
        }
        /// <summary>
        /// Price of the current size
        /// </summary>
        public int Price
        {
            // A whole-number price; fractional amounts cannot be held here.
            get;
            set;
        }
        /// <summary>
        /// Width of the current size
        /// </summary>
        public int Width
        {
            get;
            set;
        }
        /// <summary>
        /// Height of the current size
        /// </summary>
        public int Height
        {
            get;
            set;
        }
    }
}
