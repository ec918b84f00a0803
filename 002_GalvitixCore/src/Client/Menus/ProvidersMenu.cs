/*
 * Builds a context menu with one checkable item per entry of ProvidersFactory.Providers, in the
 * order that sequence yields them, adding separators where Position first reaches 1000 and then
 * 10000. The constructor fills the items first and only then applies SelectedProvider, because
 * that setter works on the items already in Items. A click goes to MenuItem_Click, which unchecks
 * every other item, keeps the clicked one checked and raises ProviderClicked only when the item's
 * Tag is a ProviderType.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galvitix.Core.Logging;
using Galvitix.Core.Providers;
using Galvitix.Core.Utils;
using Image = System.Windows.Controls.Image;

namespace Galvitix.Core.Client.Menus
{
    /// <summary>
    /// A <see cref="ContextMenu"/> that shows all providers as <see cref="MenuItem"/> 
    /// </summary>
    internal partial class ProvidersMenu
    : ContextMenu
    {
        /// <summary>
        /// Position from which on the providers are search result providers
        /// </summary>
        private const int SEARCH_RESULT_PROVIDERS_POSITION = 1000;
        /// <summary>
        /// Position from which on the providers are tool providers
        /// </summary>
        private const int TOOL_PROVIDERS_POSITION = 10000;

        /// <summary>
        /// Event notifies listeners whenever a provider is clicked
        /// </summary>
        public event Action<ProviderType> ProviderClicked;

        /// <summary>
        /// Initialize ProvidersmenU
        /// </summary>
        /// <param name="providerType"></param>
        public ProvidersMenu(ProviderType providerType)
        : base()
        {
            InitializeComponent();
            Style                               = (Style)FindResource(typeof(ContextMenu));

            // Each flag lets its separator be added once. The separators land between groups only
            // if providers arrive sorted by Position: positions 5, 1200, 10500 give item,
            // separator, item, separator, item.
            var hasReachedSearchResultsProviders = false;
            var hasReachedToolProviders          = false;
            var glowMenuItemStyle                = (Style) FindResource("GlowMenuItem");

            foreach (var provider in ProvidersFactory.Providers)
            {
                // A first provider at 10000 or above trips both checks in one pass, so the two
                // separators are added back to back.
                if (hasReachedSearchResultsProviders == false && provider.Position >= SEARCH_RESULT_PROVIDERS_POSITION)
                {
                    var separator1              = new Separator();
                    separator1.SnapsToDevicePixels = true;
                    Items.Add(separator1);
                    hasReachedSearchResultsProviders = true;
                }

                if (hasReachedToolProviders == false && provider.Position >= TOOL_PROVIDERS_POSITION)
                {
                    var separator2              = new Separator();
                    separator2.SnapsToDevicePixels = true;
                    Items.Add(separator2);
                    hasReachedToolProviders     = true;
                }

                var img                         = new Image
                                             {
                                             Width                   = 20,
                                             Height                  = 20,
                                             Source                  = provider.Icon,
                                             Margin                  = new Thickness(8,0,8,0),
                                             Stretch                 = Stretch.Uniform,
                                             VerticalAlignment       = VerticalAlignment.Center
                                             };

                // Tag holds the provider object, and both the click handler and SelectedProvider
                // read it later.
                var item                        = new MenuItem
                                                  {
                                                  Tag               = provider,
                                                  Icon              = img,
                                                  Style             = glowMenuItemStyle,
                                                  Header            = provider.DisplayName,
                                                  Height            = 25,
                                                  FontSize          = 12,
                                                  FontFamily        = new FontFamily("Segoe UI"),
                                                  IsCheckable       = true
                                                  };
                item.Click                      += MenuItem_Click;
                Items.Add(item);
            }

            // set selected
            SelectedProvider                    = providerType;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // check if anyone cared that we clicked
            if (ProviderClicked == null)
            {
                // With no subscribers the handler returns early, so the other items stay checked
                // and only WPF's own toggle of the clicked item takes effect.
                return;
            }
            
            // loop over all menu items and uncheck every MenuItem that's not the one we clicked
            foreach(var item in Items)
            {
                // The "is MenuItem" test skips the separators in Items, which cannot be cast to
                // MenuItem.
                if(item is MenuItem && sender.Equals(item) == false)
                {
                    ((MenuItem) item).IsChecked = false;
                }
            }

            // get the type of search that we clicked
            var menuItem                        = (MenuItem)sender;
            // IsCheckable makes WPF flip IsChecked on every click, so a second click would uncheck
            // the item; forcing true keeps exactly one item checked.
            menuItem.IsChecked                  = true;

            ProviderType providerType;
            // ProviderClicked is raised only when Tag holds a ProviderType; any other Tag leaves
            // the new check state in place with no notification.
            if (menuItem.Tag is ProviderType)
            {
                providerType = (ProviderType) menuItem.Tag;
                ProviderClicked(providerType);
            }
        }

        /// <summary>
        /// Sets the provider that is checked
        /// </summary>
        public ProviderType SelectedProvider
        {
            // The property has no getter, so the checked item can be set from outside but not read
            // back.
            set
            {
                foreach(var item in Items)
                {
                    if (item is MenuItem)
                    {
                        var menuItem            = (MenuItem) item;
                        if (menuItem.Tag is ProviderType)
                        {
                            // Equals against value makes every matching item checked and every
                            // other item unchecked; if nothing matches, no item stays checked.
                            menuItem.IsChecked  = menuItem.Tag.Equals(value);
                        }
                    }
                }
            }
        }
    }
}
