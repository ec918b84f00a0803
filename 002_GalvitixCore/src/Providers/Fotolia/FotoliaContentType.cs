namespace Galvitix.Core.Providers.Fotolia
{
    /// <summary>
    /// The kinds of pictures searched for.
    /// </summary>
    public enum FotoliaContentType
    {
        Photo,
        Illustration,
        Vector
    }
}
