namespace Galvitix.Core.Providers.OneTwoThreeRf
{
    /// <summary>
    /// The kind of pictures searched for.
    /// </summary>
    public enum OneTwoThreeRfMediaType
    {
        All,
        Photography,
        Illustration
    }
}
