namespace Galvitix.Core.Providers.Crestock
{
    /// <summary>
    /// The smallest size the pictures come in.
    /// </summary>
    public enum CrestockImageSize
    {
        Any,
        Medium,
        ExtraLarge
    }
}
