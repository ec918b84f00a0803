/*
 * Shows one message view at a time as this control's content and re-raises that view's user
 * actions as the control's own events. Each Show method builds a new message object and assigns it
 * to the private Message property. That setter unhooks and disposes the previous message, then
 * wires up the new one and puts it in Content. ShowSearchingMessage updates a searching message
 * that is already shown instead of replacing it. The Welcome and HowItWorks actions are handled
 * here by switching to another message rather than being passed outward.
 */
using System;
using System.Windows.Controls;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Client.Controls.Messages
{
    /// <summary>
    /// Interaction logic for MessagesControl.xaml
    /// </summary>
    partial class MessagesControl : UserControl
    {
        /// <summary>
        /// Outside listeners subscribe to these; each fires only when the current message raises
        /// the matching action and someone is subscribed.
        /// </summary>
        public event Action CancelSearch;
        public event Action AdvancedSearch;
        public event Action OpenProvidersMenu;
        public event Action<bool> ShowWelcomeMessageOnStartup;
        public event Action<ProviderType> ChangeProvider;
        public event Action ResetSearchOptions;
        public event Action Invite;
        
        public MessagesControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Returns false after Clear, because a null message is not a SearchingMessage.
        /// </summary>
        public bool IsSearchingMessage
        {
            get
            {
                return Message is SearchingMessage;
            }
        }

        public void Clear()
        {
            // Goes through the Message setter, so the old message is unhooked and disposed and
            // Content becomes null.
            Message = null;
        }

        public void ShowNoResultsFoundMessage(string query, ProviderType providerType, bool isAdvancedSearch)
        {
            // The third argument is false here and true in ShowNoMoreResultsFoundMessage; it is
            // the only difference between the two calls.
            Message = new NoResultsFoundMessage(query, providerType, false, isAdvancedSearch);
        }

        public void ShowNoMoreResultsFoundMessage(string query, ProviderType providerType, bool isAdvancedSearch)
        {
            Message = new NoResultsFoundMessage(query, providerType, true, isAdvancedSearch);
        }

        public void ShowCurrentProviderMessage(ProviderType providerType)
        {
            Message = new CurrentProviderMessage(providerType);
        }

        public void ShowSearchingMessage(string searchQuery, ProviderType providerType, bool isFirstSearch)
        {
            // Changing the shown searching message in place keeps the same instance on screen, so
            // repeated searches don't dispose and rebuild it.
            if (IsSearchingMessage)
            {
                SearchingMessage message = (SearchingMessage)Message;
                message.SearchQuery = searchQuery;
                message.ProviderType = providerType;
            }
            else
            {
                Message = new SearchingMessage(searchQuery, providerType);
            }
        }

        public void ShowWelcomeMessage()
        {
            Message = new WelcomeMessage();
        }

        public void ShowSearchLimitMessage(ProviderType providerType, int totalResults)
        {
            Message = new SearchLimitMessage(providerType, totalResults);
        }

        IMessage m_message;
        /// <summary>
        /// The setter runs in a fixed order: unhook the old message, dispose it, store the new one,
        /// hook it, and show it. Unhooking first stops a disposed message from raising events into
        /// this control.
        /// </summary>
        private IMessage Message
        {
            get
            {
                return m_message;
            }
            set
            {
                if (m_message != null)
                {
                    // Removal works with a freshly created delegate because delegates with the
                    // same target and method compare equal.
                    m_message.CancelSearch -= new Action(Message_CancelSearch);
                    m_message.AdvancedSearch -= new Action(Message_AdvancedSearch);
                    m_message.ChangeProvider -= new Action<ProviderType>(Message_ChangeProvider);
                    m_message.OpenProvidersMenu -= new Action(Message_OpenProvidersMenu);
                    m_message.ShowWelcomeMessageOnStartup -= new Action<bool>(Message_ShowWelcomeMessageOnStartup);
                    m_message.ResetSearchOptions -= new Action(Message_ResetSearchOptions);
                    m_message.HowItWorks -= new Action(Message_HowItWorks);
                    m_message.HowItWorksSearch -= new Action(Message_HowItWorksSearch);
                    m_message.HowItWorksPreview -= new Action(Message_HowItWorksPreview);
                    m_message.Invite -= new Action(Message_Invite);
                    m_message.Welcome -= new Action(Message_Welcome);
                    m_message.Dispose();
                }
                m_message = value;

                if (m_message != null)
                {
                    m_message.CancelSearch += new Action(Message_CancelSearch);
                    m_message.AdvancedSearch += new Action(Message_AdvancedSearch);
                    m_message.ChangeProvider += new Action<ProviderType>(Message_ChangeProvider);
                    m_message.OpenProvidersMenu += new Action(Message_OpenProvidersMenu);
                    m_message.ShowWelcomeMessageOnStartup += new Action<bool>(Message_ShowWelcomeMessageOnStartup);
                    m_message.ResetSearchOptions += new Action(Message_ResetSearchOptions);
                    m_message.HowItWorks += new Action(Message_HowItWorks);
                    m_message.HowItWorksSearch += new Action(Message_HowItWorksSearch);
                    m_message.HowItWorksPreview += new Action(Message_HowItWorksPreview);
                    m_message.Invite += new Action(Message_Invite);
                    m_message.Welcome += new Action(Message_Welcome);
                }

                // Runs even when the value is null, so clearing also empties the visible content.
                this.Content = m_message;
            }
        }

        /// <summary>
        /// This and the handlers below forward a message action to this control's event. The null
        /// check skips the call when nothing is subscribed.
        /// </summary>
        void Message_CancelSearch()
        {
            if (CancelSearch != null)
            {
                CancelSearch();
            }
        }

        void Message_ChangeProvider(ProviderType providerType)
        {
            if (ChangeProvider != null)
            {
                ChangeProvider(providerType);
            }
        }

        void Message_OpenProvidersMenu()
        {
            if (OpenProvidersMenu != null)
            {
                OpenProvidersMenu();
            }
        }
        
        private void Message_AdvancedSearch()
        {
            if (AdvancedSearch != null)
            {
                AdvancedSearch();
            }
        }

        private void Message_ShowWelcomeMessageOnStartup(bool showOnStartup)
        {
            if (ShowWelcomeMessageOnStartup != null)
            {
                ShowWelcomeMessageOnStartup(showOnStartup);
            }
        }

        private void Message_ResetSearchOptions()
        {
            if (ResetSearchOptions != null)
            {
                ResetSearchOptions();
            }
        }

        private void Message_Invite()
        {
            if (Invite != null)
            {
                Invite();
            }
        }

        private void Message_Welcome()
        {
            // Replacing Message disposes the message that raised this action and shows a fresh
            // welcome message in its place.
            Message = new WelcomeMessage();
        }

        private void Message_HowItWorksPreview()
        {
        }

        private void Message_HowItWorksSearch()
        {
        }

        private void Message_HowItWorks()
        {
            // Switches to the how-it-works message; the message that raised the action is disposed
            // through the setter.
            Message = new HowItWorksMessage();
        }

    }
}
