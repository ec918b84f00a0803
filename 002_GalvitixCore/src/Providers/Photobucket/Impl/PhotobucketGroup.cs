/*
 * Describes one group: its id, name, description, page and thumbnail URLs, and upload and user
 * counts.
 */
using System;

namespace Galvitix.Core.Providers.Photobucket.Impl
{
    class PhotobucketGroup
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Uri Url { get; set; }
        public Uri ThumbUrl { get; set; }
        public int Uploads { get; set; }
        public int Users { get; set; }

        /// <summary>
        /// Returns Name, so list controls show the group's name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
