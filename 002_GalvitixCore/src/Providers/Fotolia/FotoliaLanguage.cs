namespace Galvitix.Core.Providers.Fotolia
{
    /// <summary>
    /// The language of the search; the values are Fotolia's language ids.
    /// </summary>
    public enum FotoliaLanguage
    {
        French = 1,
        EnglishUs = 2,
        German = 4,
        Spanish = 5,
        Italian = 6,
        PortuguesePt = 7,
        Japanese = 9
    }
}
