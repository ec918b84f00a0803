/*
 * Fills a message about a search on one provider. It shows that provider's logo and name and the
 * formatted total of results. It lists the other external limited providers as one sentence of
 * text. It also adds a clickable row for each external provider that is neither limited nor
 * commercial and whose query is global. Clicking a row raises ChangeProvider with the provider
 * stored in that hyperlink's Tag. Every hyperlink created is remembered so that Dispose can detach
 * its Click handler before calling the base Dispose.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Galvitix.Core.Providers;

namespace Galvitix.Core.Client.Controls.Messages
{
    internal partial class SearchLimitMessage
    {
        public override event Action<ProviderType> ChangeProvider;

        private readonly List<Hyperlink> m_hyperlinksToDispose = new List<Hyperlink>();

        public SearchLimitMessage(ProviderType providerType, int totalResults)
        {
            InitializeComponent();

            imgProviderLogo.Source = providerType.Logo;
            // The "n0" format adds group separators and no decimals using the current culture,
            // e.g. 1234567 becomes "1,234,567" under an English culture.
            txtTotalResults.Text = totalResults.ToString("n0");
            txtProviderDisplayName.Text = providerType.DisplayName;
            txtProviderDisplayName2.Text = providerType.DisplayName;

            List<ProviderType> allProviders = ProvidersFactory.Providers;
            List<ProviderType> limitedProviders = new List<ProviderType>();
            List<ProviderType> pluginsProviders = new List<ProviderType>();
            
            foreach (ProviderType otherProvider in allProviders)
            {
                // Providers that are not external appear in neither list.
                if (!otherProvider.IsExternal)
                {
                    continue;
                }

                // The else-if puts each provider in at most one list: a limited provider is named
                // in the text even if it would also qualify as a plugin row.
                if (otherProvider.IsLimited)
                {
                    limitedProviders.Add(otherProvider);
                }
                else if (!otherProvider.IsCommercial && otherProvider.IsQueryGlobal)
                {
                    pluginsProviders.Add(otherProvider);
                }
            }

            // Drops the provider that was just searched so the message never suggests it to
            // itself; List.Remove does nothing when it isn't present.
            limitedProviders.Remove(providerType);
            pluginsProviders.Remove(providerType);

            string providersString = string.Empty;

            // Joins names as an English series: [A, B, C] gives "A, B and C", [A, B] gives "A and
            // B", [A] gives "A", and an empty list leaves the text empty.
            for (int i = 0; i < limitedProviders.Count; ++i)
            {
                if (i + 1 == limitedProviders.Count)
                {
                    providersString += limitedProviders[i].DisplayName;
                }
                else if (i + 2 == limitedProviders.Count)
                {
                    providersString += limitedProviders[i].DisplayName + " and ";
                }
                else
                {
                    providersString += limitedProviders[i].DisplayName + ", ";
                }
            }

            txtOtherProviders.Text = providersString;

            // FindResource throws if no resource with this key is reachable from the control, so
            // the key must exist in its resources or the application's.
            Style hyperlinkStyle = (Style)FindResource("Hyperlink");

            foreach (ProviderType pluginProvider in pluginsProviders)
            {
                Image providerImage = new Image
                          {
                              Width = 20,
                              Height = 20,
                              Source = pluginProvider.Icon
                          };

                // The Tag carries the provider so the single shared Click handler can tell which
                // row was clicked.
                Hyperlink hyperlink = new Hyperlink
                                          {
                                              Tag = pluginProvider,
                                              Style = hyperlinkStyle
                                          };

                hyperlink.Inlines.Add(pluginProvider.DisplayName);
                hyperlink.Click += Hyperlink_Click;
                // Kept so Dispose can unhook the handler, since these hyperlinks are created in
                // code rather than in XAML.
                m_hyperlinksToDispose.Add(hyperlink);

                TextBlock textBlock = new TextBlock
                                          {
                                              Margin = new Thickness(5, 0, 0, 0),
                                              FontSize = 12,
                                              FontWeight = FontWeights.Bold,
                                              FontFamily = new FontFamily("Segoe UI"),
                                              Foreground = Brushes.White,
                                              VerticalAlignment = VerticalAlignment.Center
                                          };

                textBlock.Inlines.Add(hyperlink);

                // A DockPanel docks children left by default and lets the last child fill, so the
                // icon sits left and the text takes the rest of the row.
                DockPanel dockPanel = new DockPanel
                                          {
                                              Margin = new Thickness(0, 2, 0, 0)
                                          };

                dockPanel.Children.Add(providerImage);
                dockPanel.Children.Add(textBlock);

                stackOtherSources.Children.Add(dockPanel);
            }
        }

        /// <summary>
        /// Ignores a click whose sender is not a Hyperlink or whose Tag is not a ProviderType;
        /// otherwise forwards the provider to subscribers.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;

            if (hyperlink == null)
            {
                return;
            }

            ProviderType providerType = hyperlink.Tag as ProviderType;

            if (providerType == null)
            {
                return;
            }

            // Guards against raising the event when nobody has subscribed.
            if (ChangeProvider != null)
            {
                ChangeProvider(providerType);
            }
        }

        /// <summary>
        /// Unhooks every code-created hyperlink first, then runs the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            foreach (Hyperlink hyperlink in m_hyperlinksToDispose)
            {
                hyperlink.Click -= Hyperlink_Click;
            }

            base.Dispose();
        }
    }
}
