namespace Galvitix.Core.Providers.Stockxpert.Impl
{
    /// <summary>
    /// A photo of a Stockxpert search result
    /// </summary>
    internal class StockxpertPhoto
    {
    }
}
