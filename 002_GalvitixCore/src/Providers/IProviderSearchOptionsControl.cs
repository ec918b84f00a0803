using System;

namespace Galvitix.Core.Providers
{
    /// <summary>
    /// The panel that edits a provider's search options, see
    /// <see cref="ProviderAttribute.SearchOptionsControlType"/>.
    /// </summary>
    internal interface IProviderSearchOptionsControl : IDisposable
    {
        event Action Search;
        event Action ResetSearchOptions;
        event Action<ProviderType> ChangeControlTitle;

        ProviderSearchOptions SearchOptions { get; set; }
    }
}
