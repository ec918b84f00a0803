namespace Galvitix.Core.Pictures
{
    /// <summary>
    /// The sizes a picture comes in, smallest first: LargestSize sorts on these values.
    /// </summary>
    public enum Size
    {
        None,
        Thumbnail,
        Small,
        Medium,
        Large,
        Original
    }
}
