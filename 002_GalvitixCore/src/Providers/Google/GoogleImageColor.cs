namespace Galvitix.Core.Providers.Google
{
    /// <summary>
    /// A color images are searched for; the lower-case names are the imgcolor parameter.
    /// </summary>
    public enum GoogleImageColor
    {
        Red,
        Yellow,
        Green,
        Blue,
        Pink,
        Purple,
        Orange,
        Teal,
        Brown,
        White,
        Gray,
        Black
    }
}
