/*
 * Reports a Photobucket operation's outcome; a new result starts as succeeded with no error
 * message until a caller marks a failure.
 */
namespace Galvitix.Core.Providers.Photobucket.Impl.Results
{
    internal class PhotobucketResult
    {
        #region Public properties (internal)

        public bool Succeeded { get; set; }
        public string ErrorMessage { get; set; }
        #endregion

        #region Constructor

        public PhotobucketResult()
        {
            Succeeded = true;
            ErrorMessage = null;
        }
        #endregion
    }
}
