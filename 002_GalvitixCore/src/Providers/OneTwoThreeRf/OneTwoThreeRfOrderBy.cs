namespace Galvitix.Core.Providers.OneTwoThreeRf
{
    /// <summary>
    /// The order of the results.
    /// </summary>
    public enum OneTwoThreeRfOrderBy
    {
        Latest,
        Downloads,
        Random
    }
}
