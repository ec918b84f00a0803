namespace Galvitix.Core.Providers.Stockxpert
{
    /// <summary>
    /// The direction of the order of the results.
    /// </summary>
    public enum StockxpertOrder
    {
        Desc
    }
}
