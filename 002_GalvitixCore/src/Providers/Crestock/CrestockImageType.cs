namespace Galvitix.Core.Providers.Crestock
{
    /// <summary>
    /// The kind of pictures searched for.
    /// </summary>
    public enum CrestockImageType
    {
        Any,
        Photographs,
        Illustrations,
        Vector
    }
}
