namespace Galvitix.Core.Providers.Stockxpert.Impl
{
    /// <summary>
    /// The kind of pictures searched for.
    /// </summary>
    internal enum StockxpertType
    {
        Any,
        Photos,
        Graphics,
        Vectors
    }
}
