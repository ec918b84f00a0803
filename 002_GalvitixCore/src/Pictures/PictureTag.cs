namespace Galvitix.Core.Pictures
{
    /// <summary>
    /// A tag placed on a spot of the picture; X and Y are percentages of its width and height.
    /// </summary>
    public class PictureTag
    {
        public string Url { get; set; }
        public string Name { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
    }
}
