/*
 * Holds an owner's URL, user name and real name, all settable strings.
 */
namespace Galvitix.Core.Pictures
{
    public class PictureOwner
    {
        public string Url { get; set; }
        public string UserName { get; set; }
        public string RealName { get; set; }
    }
}
