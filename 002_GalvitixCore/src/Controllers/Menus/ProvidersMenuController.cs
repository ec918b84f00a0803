/*
 * Drives a ProvidersMenu placed relative to a target element and reports a provider change only
 * once the menu has closed. Opening clears the pending choice, and a click stores it and closes
 * the menu. The close handler raises MenuClosed and then, if the choice differs from the current
 * provider, raises ProviderChanged and makes the choice current. Setting ProviderType updates the
 * menu and the current provider without raising ProviderChanged.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Galvitix.Core.Client.Menus;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Controllers.Menus
{
    internal class ProvidersMenuController
    {
        private ProviderType m_newProviderType;
        private ProviderType m_currentProviderType;
        private readonly ProvidersMenu m_providersMenu;
        
        public event Action MenuClosed;
        public event Action MenuOpened;
        public event Action<ProviderType> ProviderChanged;

        public ProvidersMenuController(UIElement placementTraget, ProviderType providerType)
        {
            m_currentProviderType = providerType;
            
            m_providersMenu = new ProvidersMenu(providerType);
            m_providersMenu.Closed += ProvidersMenu_Closed;
            m_providersMenu.Opened += ProvidersMenu_Opened;
            m_providersMenu.ProviderClicked += ProvidersMenu_ProviderClicked;

            // Offsets of 20 across and 53 down from the placement target, used with the Relative
            // placement set below.
            m_providersMenu.VerticalOffset = 53;
            m_providersMenu.HorizontalOffset = 20;
            m_providersMenu.PlacementTarget = placementTraget;
            ContextMenuService.SetPlacement(m_providersMenu, System.Windows.Controls.Primitives.PlacementMode.Relative);
        }

        public bool IsOpen
        {
            set { m_providersMenu.IsOpen = value; }
        }

        public ProviderType ProviderType
        {
            set
            {
                m_providersMenu.SelectedProvider = value; 
                m_currentProviderType = value;
            }
        }

        private void ProvidersMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (MenuClosed != null)
            {
                MenuClosed();
            }

            // Closing without a click leaves the choice null, and picking the current provider
            // again matches it; in both cases nothing changes and ProviderChanged is not raised.
            if (m_newProviderType == null || m_newProviderType.Equals(m_currentProviderType))
            {
                return;
            }

            m_currentProviderType = m_newProviderType;

            if(ProviderChanged!=null)
            {
                ProviderChanged(m_newProviderType);
            }
        }

        private void ProvidersMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Cleared so that a choice from an earlier opening is not reported again.
            m_newProviderType = null;

            if (MenuOpened != null)
            {
                MenuOpened();
            }
        }

        private void ProvidersMenu_ProviderClicked(ProviderType providerType)
        {
            m_newProviderType = providerType;
            // Closing here raises Closed, where the stored choice is applied.
            m_providersMenu.IsOpen = false;
        }
    }
}
