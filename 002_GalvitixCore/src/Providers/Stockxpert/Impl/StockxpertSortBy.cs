namespace Galvitix.Core.Providers.Stockxpert.Impl
{
    /// <summary>
    /// What the results are ordered by.
    /// </summary>
    internal enum StockxpertSortBy
    {
        Score
    }
}
