namespace Galvitix.Core.Pictures
{
    public class PictureCopyright
    {
        public string Url { get; set; }
        public string Text { get; set; }
    }
}
