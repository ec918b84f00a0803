using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net;

using System.Windows.Media.Imaging;

using Galvitix.Core.Logging;
using Galvitix.Core.Utils;
using System.IO;

namespace Galvitix.Core.Web.WebService
{
    /// <summary>
    /// Abstract class for extending in order to call WebServices 
    /// that return an <see cref="System.Drawing.Bitmap"/> as their response
    /// </summary>
    internal abstract class ImageWebService : WebService
    {
        #region Protected methods

        /// <summary>
        /// Retrieves a response from a Url and creates a <see cref="WebServiceImageResponse"/>
        /// for the received bitmap as the response
        /// </summary>
        /// <remarks>
        /// <paramref name="T"/> must to extend <see cref="WebServiceImageResponse"/>
        /// </remarks>
        /// <param name="requestUrl">The full Url to request</param>
        /// <returns>The <see cref="WebServiceImageResponse"/>, with its member 
        /// <see cref="WebServiceImageResponse.ImageSource"/> containing the response</returns>
        protected T GetResponseImageSourceFromUrl<T>( string requestUrl ) where T : WebServiceImageResponse, new()
        {
            return GetResponseImageSourceFromUrl<T>( requestUrl, "Get" );
        }

		/// <summary>
        /// Retrieves a response from a Url and creates a <see cref="WebServiceImageResponse"/>
        /// for the received bitmap as the response
        /// </summary>
        /// <remarks>
        /// <paramref name="T"/> must to extend <see cref="WebServiceImageResponse"/>
        /// </remarks>
        /// <param name="requestUrl">The full Url to request</param>
		/// <param name="method">HTTP method used to retrieve remote Url</param>
        /// <returns>The <see cref="WebServiceImageResponse"/>, with its member 
        /// <see cref="WebServiceImageResponse.ImageSource"/> containing the response</returns>
        protected T GetResponseImageSourceFromUrl<T>(string requestUrl, string method) where T : WebServiceImageResponse, new()
        {
            // The log shows only whether a cookie is present, not its value.
            if (Log.Debug())
            {
				Log.Debug("ImageWebService GetResponseImageSourceFromUrl: {0}, Method = {1}, , Cookie = {2}", requestUrl, method, SessionCookie != null ? "(set)" : "(none)");
            }

            // Starts as failed so that any exception path returns an unsuccessful response.
            var response = new T { Success = false };

            // Abort the previous request 
            Abort();

            try
            {
                // Create new WebRequest
                requestUrl = string.Format( "{0}{1}", WebServiceStatus.WebServiceURL, requestUrl );
                // The relative URL is appended to the service base URL, so it must not start with
                // the base itself.
                WebRequestInstance = ( HttpWebRequest )WebRequest.Create( requestUrl );

                // Set method & user agent
                WebRequestInstance.Method = method;
                WebRequestInstance.UserAgent = WebUtil.UserAgent;

                if (SessionCookie != null)
                {
                    WebRequestInstance.Headers.Add(HttpRequestHeader.Cookie, SessionCookie);
                }
                
                // Get back the HTTP response
                var httpResponse = ( HttpWebResponse )WebRequestInstance.GetResponse();

                try
                {
                    // A new session cookie from the server replaces the stored one; an empty
                    // header keeps the old cookie.
                    var cookie = httpResponse.GetResponseHeader("Set-Cookie");
                    if (!StringUtil.IsWhitespaceOrNullOrBlank(cookie))
                    {
                        if (Log.Warn())
                        {
                            Log.Warn("Changing session cookie");
                        }
                        SessionCookie = cookie;
                    }
                    else
                    {
                        if (Log.Warn())
                        {
                            Log.Warn("Got null cookie session");
                        }
                    }

                    var stream = httpResponse.GetResponseStream();

                    try
                    {
                        // The bitmap is re-encoded as JPEG into memory so the BitmapImage does not
                        // depend on the network stream, which is closed below.
                        var image = new Bitmap(stream);
                        var ms = new MemoryStream();

                        image.Save(ms, ImageFormat.Jpeg);

                        var bi = new BitmapImage();
                        bi.BeginInit();
                        bi.StreamSource = new MemoryStream(ms.ToArray());
                        bi.EndInit();
                        // Freezing lets the image be used from the UI thread although it was built
                        // here.
                        bi.Freeze();

                        response.ImageSource = bi;
                        response.Success = true;
                    }
                    finally
                    {
                        if( stream != null )
                        {
                            stream.Dispose();
                        }
                    }
                }
                finally
                {
                    if( httpResponse != null )
                    {
                        httpResponse.Dispose();
                    }                    
                }
            }
            catch( Exception ex )
            {
                if( Log.Error() )
                {
                    Log.Error( string.Format( "Failed getting response from: {0}", requestUrl ), ex );
                }
                response.Success = false;
            }

            if (!response.Success)
            {
                // Only a NotSignedIn error clears the signed-in state and raises the sign-out
                // event; other failures leave the state unchanged.
                if (response.ErrorCode == ErrorCode.NotSignedIn)
                {
                    WebServiceStatus.IsSignedIn = false;
                    WebServiceStatus.SignedInUserId = 0;
                    WebServiceStatus.SignedInUserName = String.Empty;

                    WebServiceStatus.FireUserSignedOut();
                }
            }

            return response;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructs a <see cref="ImageWebService"/>, used to call
        /// Web Services that return an image as the response.
        /// </summary>
        protected ImageWebService()
        {
        }
        #endregion
    }
}
