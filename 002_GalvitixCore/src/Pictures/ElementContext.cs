namespace Galvitix.Core.Pictures
{
    /// <summary>
    /// The parts of a picture list's item that a thumbnail keeps for its list, see
    /// <see cref="Thumbnail.AddElement"/>.
    /// </summary>
    public enum ElementContext
    {
        DefaultGrid,
        ImageGrid,
        FavoritesButton,
        LightboxButton
    }
}
