namespace Galvitix.Core.Providers.Google.Impl
{
    /// <summary>
    /// A color images are searched for; the lower-case names are the imgcolor parameter.
    /// </summary>
    internal enum GoogleImageColor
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
