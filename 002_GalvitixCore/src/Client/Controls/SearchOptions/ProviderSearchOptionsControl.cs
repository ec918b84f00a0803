/*
 * Base control for provider search option panels, whose protected click handlers and the Return
 * key raise Search or ResetSearchOptions. Derived panels can raise ChangeControlTitle through
 * FireChangeControlTitleEvent, and each event is raised only when it has listeners.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Client.Controls.SearchOptions
{
    internal class ProviderSearchOptionsControl : UserControl, IProviderSearchOptionsControl
    {
        #region Events

        public event Action Search;
        public event Action ResetSearchOptions;
        public event Action<ProviderType> ChangeControlTitle;

        #endregion

        protected void Reset_Click(object sender, RoutedEventArgs e)
        {
            if (ResetSearchOptions != null)
            {
                ResetSearchOptions();
            }
        }

        protected void Search_Click(object sender, RoutedEventArgs e)
        {
            FireSearchEvent();
        }

        protected void FireSearchEvent()
        {
            if (Search != null)
            {
                Search();
            }
        }

        protected void FireChangeControlTitleEvent(ProviderType providerType)
        {
            if (ChangeControlTitle != null)
            {
                ChangeControlTitle(providerType);
            }
        }

        /// <summary>
        /// Returns an empty string instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }

        public virtual void Dispose()
        {

        }

        public virtual ProviderSearchOptions SearchOptions { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first; only Return goes on to raise Search.
            base.OnKeyDown(e);

            if (e.Key != Key.Return)
            {
                return;
            }

            if (Search != null)
            {
                Search();
                // The key is marked handled only when a Search listener ran, so with none it keeps
                // routing to outer elements.
                e.Handled = true;
            }
        }
    }
}
