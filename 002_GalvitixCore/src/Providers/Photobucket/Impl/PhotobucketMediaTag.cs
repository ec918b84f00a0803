/*
 * Pairs a tag name with an integer count, both plain settable properties.
 */
using System.Xml.Serialization;

namespace Galvitix.Core.Providers.Photobucket.Impl
{
    internal class PhotobucketMediaTag
    {
        public string Name { get; set; }
        public int Count { get; set; }
    }
}
