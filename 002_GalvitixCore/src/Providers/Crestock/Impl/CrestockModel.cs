namespace Galvitix.Core.Providers.Crestock.Impl
{
    /// <summary>
    /// Whether the pictures show people with a model release, or isolated objects.
    /// </summary>
    internal enum CrestockModel
    {
        Any,
        Model,
        Isolated
    }
}
