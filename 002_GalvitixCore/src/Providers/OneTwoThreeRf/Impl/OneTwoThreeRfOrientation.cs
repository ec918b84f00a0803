namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    /// <summary>
    /// The orientation parameter; its value is the lower-case name.
    /// </summary>
    internal enum OneTwoThreeRfOrientation
    {
        All,
        Horizontal,
        Vertical,
        Square
    }
}
