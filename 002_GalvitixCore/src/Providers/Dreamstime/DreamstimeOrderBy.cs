namespace Galvitix.Core.Providers.Dreamstime
{
    /// <summary>
    /// The order of the results.
    /// </summary>
    public enum DreamstimeOrderBy
    {
        Default,
        Downloads
    }
}
