namespace Galvitix.Core.Providers.iStock.Impl
{
    /// <summary>
    /// An iStock search filter; the search sends none yet, so it has no values.
    /// </summary>
    internal enum iStockType
    {
    }
}
