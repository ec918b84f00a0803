using System;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers
{
	/// <summary>
	///  A handler class for all the preview events
	/// </summary>
	internal class ProviderPicturePreviewEventsHandler
	{
        public virtual event Action<ProviderSearchOptions> Search;

		/// <summary>
		/// Opens a picture in the operating system
		/// </summary>
		/// <param name="picture"></param>
		/// <param name="size"></param>
		public virtual void OpenPicture( Picture picture,Size size )
		{
			// A missing picture, a missing size or a size not yet downloaded is ignored silently,
			// because only a downloaded size has a local file to open.
			if(picture == null || picture[size] == null || !picture[size].IsDownloaded )
			{
				return;
			}

			// Failures to launch the file are logged and swallowed so a preview action never
			// throws into the UI.
			try
			{
				BrowserUtil.OpenUrl( picture[size].LocalUrl );
			}
			catch(Exception ex)
			{
				if(Log.Error() )Log.Error("Exception caught while trying to open file '" + picture[size].LocalUrl + "'",ex );
			}

		}

		/// <summary>
		/// Opens the picture's URL
		/// </summary>
		/// <param name="picture"></param>
		/// <param name="size"></param>
		public virtual void OpenPictureUrl(Picture picture,Size size )
		{
			if(picture == null || StringUtil.IsNullOrBlank(picture.Url ))
			{
				return;
			}

			try
			{
				// Local pictures are shown in Explorer rather than handed to the browser, since
				// their Url is a file path.
				if(picture.IsLocal )
				{
					WindowsExplorerUtil.OpenFileInExplorer(picture.Url );
				}
				else
				{
					BrowserUtil.OpenUrl(picture.Url );
				}
			}
			catch(Exception ex )
			{
				if(Log.Error() )Log.Error("Failed opening original context: " + picture.Url ,ex );
			}	
		}


		/// <summary>
		/// Opens the picture's provider purchase URL, to let the user purchase this picture
		/// </summary>
		/// <param name="picture"></param>
		/// <param name="size"></param>
		public virtual void OpenPicturePurchaseUrl(Picture picture, Size size )
		{
			if(picture == null || StringUtil.IsNullOrBlank(picture.PurchaseUrl ) )
			{
				return;
			}

			try
			{
				BrowserUtil.OpenUrl(picture.PurchaseUrl );
			}
			catch(Exception ex)
			{
				if(Log.Error() )Log.Error("Failed opening purchase url: " + picture.PurchaseUrl ,ex );
			}

		}

		/// <summary>
		/// Opens the picture's owner's URL
		/// </summary>
		/// <param name="picture"></param>
		public virtual void OpenOwnerUrl(Picture picture )
		{
			// Owner and its Url are both checked before the try block, so a blank owner URL is a
			// no-op rather than a logged failure.
			if(picture == null || picture.Owner == null || StringUtil.IsNullOrBlank(picture.Owner.Url ) )
			{
				return;
			}

			try
			{
				if(picture.Owner != null && picture.Owner.Url != null)
				{
					BrowserUtil.OpenUrl(picture.Owner.Url );
				}
			}
			catch(Exception ex)
			{
				if(Log.Error() )Log.Error("Failed opening owner url page: " + picture.Owner.Url,ex );
			}

		}

		/// <summary>
		/// Opens the picture's album's URL
		/// </summary>
		/// <param name="picture"></param>
		public virtual void OpenAlbumUrl(Picture picture )
		{
			if(picture == null || picture.Album == null || StringUtil.IsNullOrBlank(picture.Album.Url ) )
			{
				return;
			}

			try
			{
				if(picture.Album != null && picture.Album.Url != null)
				{
					BrowserUtil.OpenUrl(picture.Album.Url );
				}
			}
			catch(Exception ex)
			{
				if(Log.Error() )Log.Error("Failed opening album url page: " + picture.Album.Url,ex );
			}

		}

        /// <summary>
        /// Opens the picture's license url
        /// </summary>
        /// <param name="picture"></param>
        public virtual void OpenLicenseUrl(Picture picture )
        {
            // Blank license URLs return early, and the inner check also rejects whitespace-only
            // URLs before opening.
            if (picture == null || picture.License == null || StringUtil.IsNullOrBlank(picture.License.Url))
            {
                return;
            }

            try
            {
                if (picture.License != null && !StringUtil.IsWhitespaceOrNullOrBlank(picture.License.Url))
                {
                    BrowserUtil.OpenUrl(picture.License.Url);
                }
            }
            catch (Exception ex)
            {
                if (Log.Error()) Log.Error("Failed opening image license url page: " + picture.License.Url, ex);
            }

        }

        /// <summary>
        /// Opens the picture's copyright page url
        /// </summary>
        /// <param name="picture"></param>
        public virtual void OpenCopyrightUrl(Picture picture)
        {
            if (picture == null || picture.Copyright == null || StringUtil.IsNullOrBlank(picture.Copyright.Url))
            {
                return;
            }

            try
            {
                if (picture.Copyright != null && !StringUtil.IsWhitespaceOrNullOrBlank(picture.Copyright.Url))
                {
                    BrowserUtil.OpenUrl(picture.Copyright.Url);
                }
            }
            catch (Exception ex)
            {
                if (Log.Error()) Log.Error("Failed opening image copyright url page: " + picture.Copyright.Url, ex);
            }

        }

        /// <summary>
        /// Opens the picture's tag's page url
        /// </summary>
        /// <param name="pictureTag"></param>
        public virtual void OpenPictureTag(PictureTag pictureTag)
        {
            // A tag with no URL cannot be opened, so it is ignored rather than reported.
            if (pictureTag == null || StringUtil.IsNullOrBlank(pictureTag.Url))
            {
                return;
            }

            try
            {
                if (!StringUtil.IsWhitespaceOrNullOrBlank(pictureTag.Url))
                {
                    BrowserUtil.OpenUrl(pictureTag.Url);
                }
            }
            catch (Exception ex)
            {
                if (Log.Error()) Log.Error("Failed opening picture tag url page: " + pictureTag.Url, ex);
            }

        }
	}
}
