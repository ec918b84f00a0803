namespace Galvitix.Core.Providers.Crestock.Impl
{
    /// <summary>
    /// The smallest size the pictures come in.
    /// </summary>
    internal enum CrestockImageSize
    {
        Any,
        Medium,
        ExtraLarge
    }
}
