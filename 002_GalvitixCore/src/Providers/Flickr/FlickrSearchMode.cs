namespace Galvitix.Core.Providers.Flickr
{
    /// <summary>
    /// Whether the query is searched as free text or as tags.
    /// </summary>
    public enum FlickrSearchMode
    {
        Text,
        Tags
    }
}
