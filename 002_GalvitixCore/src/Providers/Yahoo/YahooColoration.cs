namespace Galvitix.Core.Providers.Yahoo
{
    /// <summary>
    /// The coloring of the images searched for.
    /// </summary>
    public enum YahooColoration
    {
        Any,
        BlackAndWhite,
        Color
    }
}
