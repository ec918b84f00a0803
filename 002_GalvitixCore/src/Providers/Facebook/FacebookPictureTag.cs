using Galvitix.Core.Pictures;

namespace Galvitix.Core.Providers.Facebook
{
    /// <summary>
    /// A tag of a Facebook picture, which names the tagged user; UserId is 0 when the tag names
    /// no user.
    /// </summary>
    public class FacebookPictureTag : PictureTag
    {
        public long UserId { get; set; }
    }
}
