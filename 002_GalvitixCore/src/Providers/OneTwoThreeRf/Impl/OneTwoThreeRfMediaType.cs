namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    /// <summary>
    /// The media_type parameter; its value is the lower-case name.
    /// </summary>
    internal enum OneTwoThreeRfMediaType
    {
        All,
        Photography,
        Illustration
    }
}
