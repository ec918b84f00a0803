namespace Galvitix.Core.Providers.Stockxpert.Impl
{
    /// <summary>
    /// The direction of the order of the results.
    /// </summary>
    internal enum StockxpertOrder
    {
        Desc
    }
}
