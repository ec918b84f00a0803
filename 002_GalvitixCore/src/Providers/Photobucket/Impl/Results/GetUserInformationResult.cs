namespace Galvitix.Core.Providers.Photobucket.Impl.Results
{
    /// <summary>
    /// <see cref="PhotobucketResult"/> implemenetation for GetUserInformation with the user's album url
    /// </summary>
    internal class GetUserInformationResult : PhotobucketResult
    {
        /// <summary>
        /// The URL of the user's album as returned by GetUserInformation.
        /// </summary>
        public string AlbumUrl { get; set;}
    }
}
