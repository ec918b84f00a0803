/*
 * Search options for the provider that queries all providers at once: results per provider, the
 * chosen preset, the provider settings list and named custom presets. A new instance starts with 5
 * results per provider, the Default preset with its provider settings from the factory, and an
 * empty custom preset map. Clone deep-copies every settings list. CopyIndependentOptions hands
 * over the same CustomPresets dictionary instance.
 */
using Galvitix.Core.Serialization;

namespace Galvitix.Core.Providers.All
{
    public class AllProviderSearchOptions : ProviderSearchOptions
    {
        public int ResultsPerProvider { get; set; }
        /// <summary>
        /// Looks only at the preset; an edited Providers list or ResultsPerProvider still counts as
        /// default while the preset is Default.
        /// </summary>
        override public bool IsDefaultOptions
        {
            get { return this.SearchPreset == AllProviderSearchPreset.Default; }
        }
        public AllProviderSearchPreset SearchPreset { get; set; }
        public SerializableList<ProviderSettings> Providers { get; set; }
        public SerializableDictionary<string, SerializableList<ProviderSettings>> CustomPresets { get; set; }
        public string SelectedCustomPreset { get; set; }

        public AllProviderSearchOptions()
        {
            this.ResultsPerProvider = 5;
            this.SearchPreset = AllProviderSearchPreset.Default;
            this.Providers = AllProviderSearchPresetFactory.GetProviderSettings(AllProviderSearchPreset.Default);
            this.CustomPresets = new SerializableDictionary<string, SerializableList<ProviderSettings>>();
        }

        /// <summary>
        /// Copies the base Count, Query and StartIndex together with this class's scalar fields. It
        /// then replaces the constructor's default Providers and CustomPresets with new lists of
        /// cloned ProviderSettings, so editing the clone leaves this instance unchanged.
        /// </summary>
        public override ProviderSearchOptions Clone()
        {
            AllProviderSearchOptions options = new AllProviderSearchOptions();
            options.Count = this.Count;
            options.Query = this.Query;
            options.StartIndex = this.StartIndex;
            options.SearchPreset = this.SearchPreset;
            options.ResultsPerProvider = this.ResultsPerProvider;
            options.SelectedCustomPreset = this.SelectedCustomPreset;

            options.Providers = new SerializableList<ProviderSettings>();
            foreach(ProviderSettings settings in this.Providers)
            {
                options.Providers.Add(settings.Clone());
            }

            options.CustomPresets = new SerializableDictionary<string, SerializableList<ProviderSettings>>();
            foreach (var customProvidersPair in this.CustomPresets)
            {
                SerializableList<ProviderSettings> customProviders = new SerializableList<ProviderSettings>();
                foreach (ProviderSettings customSettings in customProvidersPair.Value)
                {
                    customProviders.Add(customSettings.Clone());
                }

                options.CustomPresets.Add(customProvidersPair.Key, customProviders);
            }

            return options;
        }

        /// <summary>
        /// Runs the base copy first. Only when the target is an AllProviderSearchOptions does it
        /// also assign CustomPresets, and it assigns this very dictionary, so afterwards both
        /// objects share and edit one map. Any other target is returned with only the base copy
        /// applied.
        /// </summary>
        public override ProviderSearchOptions CopyIndependentOptions(ProviderSearchOptions copyToSearchOptions)
        {
            copyToSearchOptions = base.CopyIndependentOptions(copyToSearchOptions);
            AllProviderSearchOptions copyToAllOptions = copyToSearchOptions as AllProviderSearchOptions;
            if (copyToAllOptions == null)
            {
                return copyToSearchOptions;
            }
            copyToAllOptions.CustomPresets = this.CustomPresets;
            return copyToAllOptions;
        }
    }
}
