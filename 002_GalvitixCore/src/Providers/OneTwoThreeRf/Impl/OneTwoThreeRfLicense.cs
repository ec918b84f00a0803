namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    /// <summary>
    /// The licences a 123RF picture is sold with, by the labels of the download sizes.
    /// </summary>
    internal enum OneTwoThreeRfLicense
    {
        Blog,
        Low,
        Print,
        UltraHigh,
        MegaHigh,
        UltraHighX1,
        Poel,
        Eoel,
        Cel
    }
}
