using Galvitix.Core.Providers.All;

namespace Galvitix.Core.Providers.AllCommercial
{
    /// <summary>
    /// Galvitix Provider for the All Commercial
    /// </summary>
    internal class AllCommercialProvider : AllProvider
    {
        public AllCommercialProvider()
        {
        }
    }
}
