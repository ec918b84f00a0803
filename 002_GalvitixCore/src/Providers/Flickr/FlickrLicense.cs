/*
 * Holds one Flickr license entry: a numeric id, a link and a display name set by the
 * three-argument constructor, plus an IsEnabled flag that neither constructor sets, so it starts
 * false.
 */
namespace Galvitix.Core.Providers.Flickr
{
    internal class FlickrLicense
    {
        public int Id
        {
            get; set;
        }

        public string Url
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public bool IsEnabled
        {
            get; set;
        }

        public FlickrLicense()
        {
        }

        public FlickrLicense(int id, string url, string name)
        {
            Id = id;
            Url = url;
            Name = name;
        }
    }
}
