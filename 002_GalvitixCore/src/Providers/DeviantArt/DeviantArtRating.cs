namespace Galvitix.Core.Providers.DeviantArt
{
    /// <summary>
    /// Whether a deviation is for adults only; Unknown when the feed says neither.
    /// </summary>
    public enum DeviantArtRating
    {
        Unknown,
        Adult,
        NonAdult
    }
}
