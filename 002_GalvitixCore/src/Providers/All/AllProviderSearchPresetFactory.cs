/*
 * Turns a named preset into the provider settings used for a search across all providers. Every
 * preset starts from a newly built default list, which holds one enabled entry for each provider
 * that is both external and global-query. The preset then keeps only its target providers enabled,
 * adjusts their search options and disables all other entries. Presets never add providers, so a
 * target provider missing from the default list stays absent. An unrecognised preset gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvitix.Core.Serialization;
using Galvitix.Core.Providers.Google;
using Galvitix.Core.Providers.Yahoo;
using Galvitix.Core.Providers.LiveSearch;
using Galvitix.Core.Providers.Flickr;

namespace Galvitix.Core.Providers.All
{
    internal static class AllProviderSearchPresetFactory
    {
        /// <summary>
        /// Returns null for any preset value not handled by the switch, so callers must check for
        /// it.
        /// </summary>
        public static SerializableList<ProviderSettings> GetProviderSettings(AllProviderSearchPreset preset)
        {
            switch (preset)
            {
                case AllProviderSearchPreset.Default:
                    return GetDefaultProviderSettings();
                case AllProviderSearchPreset.SafeSearchOff:
                    return GetSafeSearchOffProviderSettings();
                case AllProviderSearchPreset.LargeSizes:
                    return GetLargeSizesProviderSettings();
                case AllProviderSearchPreset.Wallpaper:
                    return GetWallpaperProviderSettings();
                case AllProviderSearchPreset.CreativeCommons:
                    return GetCreativeCommonsProviderSettings();
                case AllProviderSearchPreset.Microstock:
                    return GetMicrostockProviderSettings();
                default:
                    return null;
            }
        }

        #region Preset getters

        /// <summary>
        /// Providers that fail either test are left out of the list entirely, not added as
        /// disabled. Entry order follows ProvidersFactory.Providers, and each entry takes its
        /// options from ProvidersFactory.GetProviderSearchOptions.
        /// </summary>
        private static SerializableList<ProviderSettings> GetDefaultProviderSettings()
        {
            SerializableList<ProviderSettings> result = new SerializableList<ProviderSettings>();

            foreach (var providerType in ProvidersFactory.Providers)
            {
                if (providerType.IsExternal && providerType.IsQueryGlobal)
                {
                    result.Add(new ProviderSettings(providerType, true, ProvidersFactory.GetProviderSearchOptions(providerType)));
                }
            }

            return result;
        }

        private static SerializableList<ProviderSettings> GetSafeSearchOffProviderSettings()
        {
            // Each target is described by a ProviderType built from its provider class and matched
            // against entries with Equals.
            ProviderType yahooProviderType = new ProviderType(typeof(YahooProvider));
            ProviderType googleProviderType = new ProviderType(typeof(GoogleProvider));
            ProviderType liveSearchProviderType = new ProviderType(typeof(LiveSearchProvider));

            SerializableList<ProviderSettings> list = GetDefaultProviderSettings();
            foreach (ProviderSettings providerSetting in list)
            {
                // Each cast assumes the entry's options object has that provider's own options
                // type; any other type throws InvalidCastException.
                if (providerSetting.ProviderType.Equals(googleProviderType))
                {
                    ((GoogleSearchOptions)providerSetting.SearchOptions).SafeSearch = GoogleImagesSafeSearch.Off;
                    providerSetting.IsEnabled = true;
                }
                else if (providerSetting.ProviderType.Equals(yahooProviderType))
                {
                    ((YahooSearchOptions)providerSetting.SearchOptions).IsAdultOk = true;
                    providerSetting.IsEnabled = true;
                }
                else if (providerSetting.ProviderType.Equals(liveSearchProviderType))
                {
                    ((LiveSearchSearchOptions)providerSetting.SearchOptions).SafeSearch = LiveSearchSafeSearch.Off;
                    providerSetting.IsEnabled = true;
                }
                else
                {
                    // Every other provider is disabled, so this preset searches only Google, Yahoo
                    // and LiveSearch.
                    providerSetting.IsEnabled = false;
                }
            }

            return list;
        }

        /// <summary>
        /// Keeps only Google enabled, with its image size set to extra large.
        /// </summary>
        private static SerializableList<ProviderSettings> GetLargeSizesProviderSettings()
        {
            ProviderType googleProviderType = new ProviderType(typeof(GoogleProvider));
            SerializableList<ProviderSettings> list = GetDefaultProviderSettings();
            foreach (ProviderSettings providerSetting in list)
            {
                if (providerSetting.ProviderType.Equals(googleProviderType))
                {
                    ((GoogleSearchOptions)providerSetting.SearchOptions).ImageSize = GoogleImageSize.ExtraLarge;
                    providerSetting.IsEnabled = true;
                }
                else
                {
                    providerSetting.IsEnabled = false;
                }
            }

            return list;
        }

        /// <summary>
        /// Keeps Google and LiveSearch enabled, both set to wallpaper size.
        /// </summary>
        private static SerializableList<ProviderSettings> GetWallpaperProviderSettings()
        {
            ProviderType googleProviderType = new ProviderType(typeof(GoogleProvider));
            ProviderType liveSearchProviderType = new ProviderType(typeof(LiveSearchProvider));

            SerializableList<ProviderSettings> list = GetDefaultProviderSettings();
            foreach (ProviderSettings providerSetting in list)
            {
                if (providerSetting.ProviderType.Equals(googleProviderType))
                {
                    ((GoogleSearchOptions)providerSetting.SearchOptions).ImageSize = GoogleImageSize.Wallpaper;
                    providerSetting.IsEnabled = true;
                }
                else if (providerSetting.ProviderType.Equals(liveSearchProviderType))
                {
                    ((LiveSearchSearchOptions)providerSetting.SearchOptions).Size = LiveSearchSize.Wallpaper;
                    providerSetting.IsEnabled = true;
                }
                else
                {
                    providerSetting.IsEnabled = false;
                }
            }

            return list;
        }

        private static SerializableList<ProviderSettings> GetCreativeCommonsProviderSettings()
        {
            ProviderType flickrProviderType = new ProviderType(typeof(FlickrProvider));

            SerializableList<ProviderSettings> list = GetDefaultProviderSettings();
            foreach (ProviderSettings providerSetting in list)
            {
                if (providerSetting.ProviderType.Equals(flickrProviderType))
                {
                    // Gathers the id of every Flickr license whose name starts with "Attribution",
                    // in the dictionary's enumeration order. For example, from "Attribution
                    // License" and "All Rights Reserved" only the first id is kept. If none match,
                    // the options get an empty array.
                    List<int> licenses = new List<int>();
                    List<FlickrLicense> flickrLicenses = FlickrProvider.Licenses.Values.ToList();
                    FlickrSearchOptions flickrSearchOptions = (FlickrSearchOptions)providerSetting.SearchOptions;
                    foreach (var license in flickrLicenses)
                    {
                        if (license.Name.StartsWith("Attribution"))
                        {
                            licenses.Add(license.Id);
                        }
                    }
                    flickrSearchOptions.Licenses = licenses.ToArray();
                    providerSetting.IsEnabled = true;
                }
                else
                {
                    providerSetting.IsEnabled = false;
                }
            }

            return list;
        }

        private static SerializableList<ProviderSettings> GetMicrostockProviderSettings()
        {
            SerializableList<ProviderSettings> list = GetDefaultProviderSettings();
            foreach (ProviderSettings providerSetting in list)
            {
                // Chooses providers by their IsCommercial flag rather than by specific types, and
                // leaves their options unchanged.
                if (providerSetting.ProviderType.IsCommercial)
                {
                    providerSetting.IsEnabled = true;
                }
                else
                {
                    providerSetting.IsEnabled = false;
                }
            }

            return list;
        }

        #endregion
    }
}
