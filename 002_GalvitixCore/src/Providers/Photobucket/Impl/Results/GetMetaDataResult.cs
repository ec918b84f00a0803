namespace Galvitix.Core.Providers.Photobucket.Impl.Results
{
    /// <summary>
    /// The result of Photobucket get meta data API request.
    /// </summary>
    internal class GetMetaDataResult : PhotobucketResult
    {
        /// <summary>
        /// Gets or sets the returned metadata.
        /// </summary>
        public PhotobucketMediaMetaData MetaData { get; set; }        
    }
}
