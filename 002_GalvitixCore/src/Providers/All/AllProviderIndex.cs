namespace Galvitix.Core.Providers.All
{
    /// <summary>
    /// The index of the provider, for the completion result rendering.
    /// </summary>
    internal class AllProviderIndex
    {
        /// <summary>
        /// Pairs a provider type with its index; both stay settable after construction.
        /// </summary>
        public AllProviderIndex(int providerIndex, ProviderType providerType)
        {
            ProviderIndex = providerIndex;
            ProviderType = providerType;
        }

        public int ProviderIndex { get; set; }

        public ProviderType ProviderType { get; set; }        
    }
}
