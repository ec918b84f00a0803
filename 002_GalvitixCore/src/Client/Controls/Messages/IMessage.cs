using System;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Client.Controls.Messages
{
    /// <summary>
    /// A message shown in the search panel, with the actions its links ask for.
    /// </summary>
    internal interface IMessage : IDisposable
    {
        event Action CancelSearch;
        event Action AdvancedSearch;
        event Action OpenProvidersMenu;
        event Action ResetSearchOptions;
        event Action HowItWorks;
        event Action HowItWorksSearch;
        event Action HowItWorksPreview;
        event Action Invite;
        event Action Welcome;
        event Action<ProviderType> ChangeProvider;
        event Action<bool> ShowWelcomeMessageOnStartup;
    }
}
