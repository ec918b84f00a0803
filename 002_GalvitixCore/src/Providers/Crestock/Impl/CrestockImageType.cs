namespace Galvitix.Core.Providers.Crestock.Impl
{
    /// <summary>
    /// The kind of pictures searched for.
    /// </summary>
    internal enum CrestockImageType
    {
        Any,
        Photographs,
        Illustrations,
        Vector
    }
}
