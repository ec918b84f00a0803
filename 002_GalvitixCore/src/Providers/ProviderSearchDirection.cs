namespace Galvitix.Core.Providers
{
    /// <summary>
    /// The direction of a page request, see <see cref="GetPageSettings"/>.
    /// </summary>
    internal enum ProviderSearchDirection
    {
        Forward,
        Backward
    }
}
