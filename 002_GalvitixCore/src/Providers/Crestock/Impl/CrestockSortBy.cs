namespace Galvitix.Core.Providers.Crestock.Impl
{
    /// <summary>
    /// The order of the results.
    /// </summary>
    internal enum CrestockSortBy
    {
        Rating,
        ID_DESC,
        Downloads_DESC,
        Views_DESC
    }
}
