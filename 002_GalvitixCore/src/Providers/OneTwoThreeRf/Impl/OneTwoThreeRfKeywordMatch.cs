namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    /// <summary>
    /// The keyword_match parameter; its value is the lower-case name.
    /// </summary>
    internal enum OneTwoThreeRfKeywordMatch
    {
        All,
        Any
    }
}
