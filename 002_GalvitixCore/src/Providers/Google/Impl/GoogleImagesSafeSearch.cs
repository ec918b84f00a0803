namespace Galvitix.Core.Providers.Google.Impl
{
    /// <summary>
    /// How explicit results are filtered; the lower-case name is the safe parameter.
    /// </summary>
    internal enum GoogleImagesSafeSearch
    {
        Images,
        Off,
        Active
    }
}
