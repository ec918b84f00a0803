namespace Galvitix.Core.Providers.Fotolia
{
    /// <summary>
    /// The orientation of the pictures searched for.
    /// </summary>
    public enum FotoliaOrientation
    {
        All,
        Horizontal,
        Vertical
    }
}
