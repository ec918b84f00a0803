namespace Galvitix.Core.Providers.Fotolia.Impl
{
    /// <summary>
    /// The orientation of the pictures searched for.
    /// </summary>
    internal enum FotoliaOrientation
    {
        All,
        Horizontal,
        Vertical
    }
}
