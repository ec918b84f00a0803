namespace Galvitix.Core.Providers.iStock
{
    /// <summary>
    /// iStock provider.
    /// </summary>
    internal class iStockProvider
    {
    }
}
