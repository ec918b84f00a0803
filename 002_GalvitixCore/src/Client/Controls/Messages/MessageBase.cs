using System;
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Client.Controls.Messages
{
    /// <summary>
    /// Base class for seach windows.
    /// </summary>
    internal class MessageBase : UserControl, IMessage, IDisposable
    {
        /// <summary>
        /// Occurs when search is canceled.
        /// </summary>
        public event Action CancelSearch;

        /// <summary>
        /// Occurs when keyword should be changed.
        /// </summary>
        public event Action ChangeKeyword;

        /// <summary>
        /// Occurs when advanced search is required.
        /// </summary>
        public event Action AdvancedSearch;

        /// <summary>
        /// Occurs when menu with providers should be opened.
        /// </summary>
        public event Action OpenProvidersMenu;

        /// <summary>
        /// Occurs when show welcome message on startup option has changed.
        /// </summary>
        public event Action<bool> ShowWelcomeMessageOnStartup;

        /// <summary>
        /// Occurs when provider has changed.
        /// </summary>
        public virtual event Action<ProviderType> ChangeProvider;

        /// <summary>
        /// Occurs when search options should be reset.
        /// </summary>
        public event Action ResetSearchOptions;

        /// <summary>
        /// Occurs when invite button is pressed.
        /// </summary>
        public event Action Invite;

        /// <summary>
        /// Occurs when welcome button is pressed.
        /// </summary>
        public event Action Welcome;

        /// <summary>
        /// Occurs when "How it works" button is pressed.
        /// </summary>
        public event Action HowItWorks;

        /// <summary>
        /// Occurs when "How it works - Search" button is pressed.
        /// </summary>
        public event Action HowItWorksSearch;

        /// <summary>
        /// Occurs when "How it works - Preview" button is pressed.
        /// </summary>
        public event Action HowItWorksPreview;

        /// <summary>
        /// Handles CancelSearch_Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected void CancelSearch_Click(object sender, RoutedEventArgs e)
        {
            // These handlers are protected so the XAML of derived messages can wire their buttons
            // and links to them by name; SearchingMessage binds its Cancel hyperlink here. An
            // event with no subscribers is null, so the check keeps a click on a message nobody
            // listens to from throwing NullReferenceException, and the click is then simply
            // ignored.
            if (CancelSearch != null)
                CancelSearch();
        }

        /// <summary>
        /// Handles DifferentKeyword_Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected void DifferentKeyword_Click(object sender, RoutedEventArgs e)
        {
            // Same guard as in CancelSearch_Click: without subscribers the click does nothing.
            if (ChangeKeyword != null)
                ChangeKeyword();
        }

        /// <summary>
        /// Handles AdvancedSearch_Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected void AdvancedSearch_Click(object sender, RoutedEventArgs e)
        {
            if (AdvancedSearch != null)
                AdvancedSearch();
        }

        /// <summary>
        /// Handles DifferentSource_Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected void DifferentSource_Click(object sender, RoutedEventArgs e)
        {
            // The "different source" link raises OpenProvidersMenu, not ChangeProvider, because
            // this handler has no ProviderType to report.
            if (OpenProvidersMenu != null)
                OpenProvidersMenu();
        }

        /// <summary>
        /// Fires the show welcome message on startup events
        /// </summary>
        /// <param name="showOnStartup">if set to <c>true</c>, welcome message will be shown on startup.</param>
        protected void FireShowWelcomeMessageOnStartup(bool showOnStartup)
        {
            // Unlike the click handlers, this takes the option value instead of routed-event
            // arguments, so a derived message calls it from its own code with the chosen value.
            // With no subscriber the value is dropped.
            if (ShowWelcomeMessageOnStartup != null)
                ShowWelcomeMessageOnStartup(showOnStartup);
        }

        /// <summary>
        /// Handles Invite_Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected void Invite_Click(object sender, RoutedEventArgs e)
        {
            if (Invite != null)
                Invite();
        }

        /// <summary>
        /// Handles Welcome_Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected void Welcome_Click(object sender, RoutedEventArgs e)
        {
            if (Welcome != null)
                Welcome();
        }

        /// <summary>
        /// Handles HowItWorks_Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected void HowItWorks_Click(object sender, RoutedEventArgs e)
        {
            // The three "How it works" handlers raise separate events, so each link can be handled
            // on its own.
            if (HowItWorks != null)
                HowItWorks();
        }

        /// <summary>
        /// Handles HowItWorksSearch_Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected void HowItWorksSearch_Click(object sender, RoutedEventArgs e)
        {
            if (HowItWorksSearch != null)
                HowItWorksSearch();
        }

        /// <summary>
        /// Handles HowItWorksPreview_Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        protected void HowItWorksPreview_Click(object sender, RoutedEventArgs e)
        {
            if (HowItWorksPreview != null)
                HowItWorksPreview();
        }

        /// <summary>
        /// Handle ResetSearchOptions_Click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        protected void ResetSearchOptions_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the reset request is dropped without error.
            if (ResetSearchOptions != null)
                ResetSearchOptions();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
