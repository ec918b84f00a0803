using System;

namespace Galvitix.Core.Providers
{
    /// <summary>
    /// The control the user types a provider's query into, see
    /// <see cref="ProviderAttribute.SearchInputControlType"/>.
    /// </summary>
    internal interface IProviderSearchInputControl : IDisposable
    {
        event Action<string> Search;
        event Action Lightbox;
        event Action AdvancedSearch;
        event Action Browse;

        string Query { get; set; }
        bool IsSearchOptionsOpen { set; }
        bool IsLightboxOpen { set; }
    }
}
