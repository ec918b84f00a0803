using Galvitix.Core.Providers.Dreamstime;
using Galvitix.Core.Providers.Fotolia;

namespace Galvitix.Core.Providers.AllCommercial
{
    /// <summary>
    /// Search options for a all commercial provider
    /// </summary>
    public class AllCommercialProviderSearchOptions
    {
        /// <summary>
        /// Default ctor
        /// </summary>
        public AllCommercialProviderSearchOptions()
        {

        }
    }
}
