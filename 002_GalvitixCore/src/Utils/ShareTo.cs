namespace Galvitix.Core.Utils
{
    /// <summary>
    /// The sites a picture can be shared to, see <see cref="ShareUtil"/>.
    /// </summary>
    internal enum ShareTo
    {
        Digg,
        Facebook,
        Delicious,
        Bebo,
        StumbleUpon,
        Furl,
        Live,
        Magnolia,
        Technorati,
        Yahoo,
        Mixx,
        Reddit,
        GoogleBookmarks,
        MySpace,
        Twitter,
        FriendFeed,
        LinkedIn,
        Newsvine,
        Pownce
    }
}
