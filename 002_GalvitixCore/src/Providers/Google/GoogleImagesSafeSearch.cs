namespace Galvitix.Core.Providers.Google
{
    /// <summary>
    /// How explicit results are filtered; the lower-case name is the safe parameter.
    /// </summary>
    public enum GoogleImagesSafeSearch
    {
        Images,
        Off,
        Active
    }
}
