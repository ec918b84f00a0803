namespace Galvitix.Core.Providers.OneTwoThreeRf
{
    /// <summary>
    /// The language of the keywords and captions.
    /// </summary>
    public enum OneTwoThreeRfLanguage
    {
        English,
        French,
        Deutsch,
        Italian,
        Spanish
    }
}
