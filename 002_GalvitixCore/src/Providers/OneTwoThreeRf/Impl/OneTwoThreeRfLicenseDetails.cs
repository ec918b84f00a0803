namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{
    /// <summary>
    /// The size and price of a licence; a size the reply leaves out is Int32.MaxValue.
    /// </summary>
    internal class OneTwoThreeRfLicenseDetails
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public int Price { get; set; }
    }
}
