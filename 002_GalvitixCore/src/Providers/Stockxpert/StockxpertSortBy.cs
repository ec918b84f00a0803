namespace Galvitix.Core.Providers.Stockxpert
{
    /// <summary>
    /// What the results are ordered by.
    /// </summary>
    public enum StockxpertSortBy
    {
        Score
    }
}
