namespace Galvitix.Core.Providers.Crestock
{
    /// <summary>
    /// Whether the pictures show people with a model release, or isolated objects.
    /// </summary>
    public enum CrestockModel
    {
        Any,
        Model,
        Isolated
    }
}
