namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    /// <summary>
    /// The language parameter; its value is the lower-case name.
    /// </summary>
    internal enum OneTwoThreeRfLanguage
    {
        En,
        Fr,
        De,
        It,
        Es
    }
}
