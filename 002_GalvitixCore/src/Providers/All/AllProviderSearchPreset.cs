namespace Galvitix.Core.Providers.All
{
    /// <summary>
    /// The sets of providers and options that all sources can be searched with; Custom is one the
    /// user saved.
    /// </summary>
    public enum AllProviderSearchPreset
    {
        Default,
        SafeSearchOff,
        LargeSizes,
        Wallpaper,
        CreativeCommons,
        Microstock,
        Custom
    }
}
