namespace Galvitix.Core.Providers.Photobucket.Impl
{
    /// <summary>
    /// The kind of media a search returns; the lower-case name goes into the search path.
    /// </summary>
    internal enum PhotobucketResultType
    {
        Image
    }
}
