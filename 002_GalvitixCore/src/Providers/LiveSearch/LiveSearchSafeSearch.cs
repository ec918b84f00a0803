namespace Galvitix.Core.Providers.LiveSearch
{
    /// <summary>
    /// How adult results are filtered; the values are those of the service's AdultOption.
    /// </summary>
    public enum LiveSearchSafeSearch
    {
        Off,
        Moderate,
        Strict
    }
}
