namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    /// <summary>
    /// The orderby parameter; its value is the lower-case name.
    /// </summary>
    internal enum OneTwoThreeRfOrderBy
    {
        Latest,
        Most_Downloaded,
        Random
    }
}
