namespace Galvitix.Core.Providers.Dreamstime.Impl
{
    /// <summary>
    /// The order of the results.
    /// </summary>
    internal enum DreamstimeOrderBy
    {
        Default,
        Downloads
    }
}
