namespace Galvitix.Core.Providers.Stockxpert
{
    /// <summary>
    /// The kind of pictures searched for.
    /// </summary>
    public enum StockxpertType
    {
        Any,
        Photos,
        Graphics,
        Vectors
    }
}
