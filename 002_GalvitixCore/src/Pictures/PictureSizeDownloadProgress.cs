namespace Galvitix.Core.Pictures
{
    /// <summary>
    /// How far a download is: its percentage and its speed in kilobytes a second.
    /// </summary>
    public class PictureSizeDownloadProgress
    {
        public PictureSizeDownloadProgress()
            : this(0, 0)
        {
        }

        public PictureSizeDownloadProgress(int percentage, int speedInKb)
        {
            Percentage = percentage;
            SpeedInKb = speedInKb;
        }

        public int Percentage { get; private set; }
        public int SpeedInKb { get; private set; }
    }
}
