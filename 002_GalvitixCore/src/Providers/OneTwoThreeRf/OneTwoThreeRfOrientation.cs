namespace Galvitix.Core.Providers.OneTwoThreeRf
{
    /// <summary>
    /// The orientation of the pictures searched for.
    /// </summary>
    public enum OneTwoThreeRfOrientation
    {
        All,
        Horizontal,
        Vertical,
        Square
    }
}
