namespace Galvitix.Core.Providers.Crestock
{
    /// <summary>
    /// The order of the results.
    /// </summary>
    public enum CrestockSortBy
    {
        Rating,
        ID_DESC,
        Downloads_DESC,
        Views_DESC
    }
}
