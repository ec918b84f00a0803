/*
 * Turns clicks in a picture preview into new searches. For a FacebookPicture or FacebookPictureTag
 * it builds FacebookSearchOptions naming the owner, the album or the tagged user, and raises
 * Search with them. Any other picture or tag falls back to the base behaviour. Search is backed by
 * a private delegate so this class can raise it, and with no subscriber the built options are
 * simply dropped.
 */
using System;
using Galvitix.Core.Pictures;

namespace Galvitix.Core.Providers.Facebook
{
    internal class FacebookPicturePreviewEventsHandler : ProviderPicturePreviewEventsHandler
    {
        private Action<ProviderSearchOptions> m_search;
        public override event Action<ProviderSearchOptions> Search
        {
            add { m_search += value; }
            remove { m_search -= value; }
        }

        public override void OpenOwnerUrl(Picture picture)
        {
            // A failed as-cast gives null, which is how pictures of other kinds are detected.
            FacebookPicture facebookPicture = picture as FacebookPicture;
            if (facebookPicture == null)
            {
                base.OpenOwnerUrl(picture);
                return;
            }
            
            FacebookSearchOptions searchOptions = new FacebookSearchOptions();
            searchOptions.SubjectId = facebookPicture.OwnerId;
            searchOptions.SubjectName = facebookPicture.Owner.UserName;

            if (m_search != null)
            {
                m_search(searchOptions);
            }
        }

        public override void OpenAlbumUrl(Picture picture)
        {
            FacebookPicture facebookPicture = picture as FacebookPicture;
            if (facebookPicture == null)
            {
                base.OpenAlbumUrl(picture);
                return;
            }
         
            FacebookSearchOptions searchOptions = new FacebookSearchOptions();
            searchOptions.SubjectId = facebookPicture.OwnerId;
            searchOptions.SubjectName = facebookPicture.Owner.UserName;
            // Unlike the owner search, this narrows the search to one album, so the owner and the
            // album ids and names are all set.
            searchOptions.AlbumId = facebookPicture.AlbumId;
            searchOptions.AlbumName = facebookPicture.Album.Name;

            if (m_search != null)
            {
                m_search(searchOptions);
            }
        }

        public override void OpenPictureTag(PictureTag pictureTag)
        {
            FacebookPictureTag facebookPictureTag = pictureTag as FacebookPictureTag;
            if (facebookPictureTag == null)
            {
                base.OpenPictureTag(pictureTag);
                return;
            }

            // Do not perform search if UserId is 0. This means this tag isn't an actual user, 
            // for example, could be text typed over the image.
            if (facebookPictureTag.UserId == 0)
            {
                return;
            }

            FacebookSearchOptions searchOptions = new FacebookSearchOptions();
            // The tagged user's id and name become the subject, whoever owns the picture the tag
            // sits on.
            searchOptions.SubjectId = facebookPictureTag.UserId;
            searchOptions.SubjectName = facebookPictureTag.Name;

            if (m_search != null)
            {
                m_search(searchOptions);
            }
        }
    }
}
