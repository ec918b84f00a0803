/*
 * Holds a Facebook user's id, name, picture address and album list, plus flags for album loading
 * and an optional selected album index. Picture builds its bitmap on first read and caches it.
 * When the address is blank, or the bitmap cannot be built, it caches an empty bitmap instead, so
 * the failed address is not tried again. ToString shows the name, followed by the selected album's
 * name when an index is set. Equality and hashing use only Id. FacebookAlbum pairs an album id and
 * name with the user that owns it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;
using log4net;

namespace Galvitix.Core.Client.Controls
{
    internal class FacebookUser
    {
        #region fields

        /// <summary>
        /// Cache behind Picture; null until the first read, then set in every branch.
        /// </summary>
        BitmapImage m_picture;

        #endregion

        #region properties

        public long Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string PictureUrl
        {
            get;
            set;
        }

        public bool IsLoggedInUser
        {
            get;
            set;
        }

        public bool IsAlbumsInitied
        {
            get;
            set;
        }

        public bool IsAlbumsInitializing
        {
            get;
            set;
        }

        public List<FacebookAlbum> Albums
        {
            get;
            set;
        }

        public int? SelectedAlbumIndex
        {
            get;
            set;
        }

        public BitmapImage Picture
        {
            get
            {
                if (m_picture == null)
                {
                    if (!StringUtil.IsWhitespaceOrNullOrBlank(PictureUrl))
                    {
                        try
                        {
                            m_picture = new BitmapImage(new Uri(PictureUrl));
                        }
                        catch (Exception ex)
                        {
                            if (Log.Error())
                            {
                                Log.Error(string.Format("Exception caught while trying to create a picture for facebook user {0}", Name), ex);
                            }
                            // The error is logged only when Log.Error() reports logging enabled,
                            // and the empty bitmap is cached either way.
                            m_picture = new BitmapImage();
                        }
                    }
                    else
                    {
                        m_picture = new BitmapImage();
                    }
                }

                return m_picture;
            }
        }

        #endregion

        #region constructors

        public FacebookUser()
        {
            // Albums starts as an empty list, so it is not null after construction unless a caller
            // assigns null.
            Albums = new List<FacebookAlbum>();

            IsLoggedInUser = false;
            IsAlbumsInitied = false;
            IsAlbumsInitializing = false;
            SelectedAlbumIndex = null;
        }

        #endregion

        #region overrides

        public override string ToString()
        {
            if (SelectedAlbumIndex == null)
            {
                return Name;
            }
            else
            {
                // SelectedAlbumIndex must be a valid index into Albums; with albums "A" and "B"
                // and index 1 the result is "Name - B".
                return Name + " - " + Albums[SelectedAlbumIndex.Value].Name;
            }
        }

        public override bool Equals(object obj)
        {
            var objAsFacebookUser = obj as FacebookUser;
            if (objAsFacebookUser == null)
            {
                return false;
            }

            // Two users with the same Id are equal even if their names differ, which matches
            // GetHashCode hashing only Id.
            return objAsFacebookUser.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        #endregion
    }

    internal class FacebookAlbum
    {
        #region properties

        public long Id
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public FacebookUser User
        {
            get;
            set;
        }

        #endregion
    }

}
