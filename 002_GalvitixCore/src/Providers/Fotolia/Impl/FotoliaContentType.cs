namespace Galvitix.Core.Providers.Fotolia.Impl
{
    /// <summary>
    /// The kinds of pictures searched for.
    /// </summary>
    internal enum FotoliaContentType
    {
        Photo,
        Illustration,
        Vector
    }
}
