/*
 * A plain data holder for a contact's first name, last name and primary email.
 */
using System.Xml.Serialization;

namespace Galvitix.Core.Providers.Photobucket.Impl
{
    internal class PhotobucketContact
    {
        public string First { get; set; }

        public string Last { get; set; }

        public string PrimaryEmail { get; set; }
    }
}
