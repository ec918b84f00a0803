/*
 * Holds one process-wide lightbox of pictures in two structures guarded by one lock. A dictionary
 * keyed by PreviewURL is what gets persisted, and an ObservableCollection is exposed for binding.
 * Load must run first because it creates the serializer, the dictionary and the collection; Save
 * does nothing before it. Adding and removing update both structures and raise StateChanged with
 * the URL and the new membership. Each change also sends a log web call. While the lightbox is
 * open, member thumbnails are downloaded, and their bitmaps are destroyed on removal or close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Serialization;
using Galvitix.Core.Settings;
using Galvitix.Core.Utils;
using Galvitix.Core.Web.WebService.Logs.Lightbox;

namespace Galvitix.Core.Lightbox
{
    internal static class LightboxManager
    {
        private static readonly object m_lock = new object();
        private static ObservableCollection<Picture> m_pictures;
        private static SerializableDictionary<string, Picture> m_urlsToPictures = new SerializableDictionary<string, Picture>();
        private static bool m_lightBoxOpened;
        private static ISerializer<LightboxManagerSettings> m_serializer;

        public static event Action<string, bool> StateChanged;

        public static ObservableCollection<Picture> Pictures { get { return m_pictures; } }

        #region PictureChecking
        /// <summary>
        /// Rejects a null picture or one whose Url is null; every public action uses this as its
        /// gate before taking the lock.
        /// </summary>
        private static bool IsPictureValid(Picture picture)
        {
            return picture != null && picture.Url != null;
        }
        #endregion

        #region Loading/Saving
        /// <summary>
        /// Loads the pictures from the file
        /// </summary>
        public static void Load()
        {
            lock (m_lock)
            {
                // Each Load replaces the serializer and dictionary wholesale, so in-memory changes
                // not yet saved are discarded.
                m_serializer = new XmlSerializer<LightboxManagerSettings>(FileUtil.LightboxFile);
                m_serializer.Load();
                m_urlsToPictures = m_serializer.Data.URLsToPictures;

                // The bindable collection is rebuilt from the dictionary's values, in the order
                // the dictionary enumerates them.
                m_pictures = new ObservableCollection<Picture>(m_urlsToPictures.Values);
            }
        }

        /// <summary>
        /// Saves the pictures to the file
        /// </summary>
        public static void Save()
        {
            // Before the first Load there is nothing to write, so Save returns without touching
            // the file.
            if (m_serializer == null)
            {
                return;
            }

            lock (m_lock)
            {
                // Hands the live dictionary back to the serializer's data before writing it.
                m_serializer.Data.URLsToPictures = m_urlsToPictures;
                m_serializer.Save();
            }
        }
        #endregion

        #region Actions
        /// <summary>
        /// Adds a picture
        /// </summary>
        /// <param name="picture">Picture</param>
        public static void AddPicture(Picture picture)
        {
            if (!IsPictureValid(picture))
            {
                return;
            }

            lock (m_lock)
            {
                string previewURL = picture.PreviewURL;

                // A picture whose PreviewURL is already present is ignored silently, with no event
                // and no log call.
                if (m_urlsToPictures.ContainsKey(previewURL))
                {
                    return;
                }

                m_urlsToPictures.Add(previewURL, picture);

                // When the lightbox is closed no thumbnail is fetched here; LightboxOpened later
                // starts downloads for all members.
                if (m_lightBoxOpened)
                {
                    picture.Thumbnail.StartDownload(ThumbnailContext.Lightbox);
                }

                m_pictures.Add(picture);

// ReSharper disable UseNullPropagation
                if (StateChanged != null)
// ReSharper restore UseNullPropagation
                {
                    // Handlers run while the lock is held, so they execute inside the critical
                    // section.
                    StateChanged(previewURL, true);
                }

                LogLightboxPictureAdded logService = new LogLightboxPictureAdded(picture.ProviderType.DisplayName, previewURL);
                logService.ExecuteBulk();
            }
        }

        /// <summary>
        /// Removes a picture
        /// </summary>
        /// <param name="picture">Picture</param>
        public static void RemovePicture(Picture picture)
        {
            if (!IsPictureValid(picture))
            {
                return;
            }

            lock (m_lock)
            {
                string previewURL = picture.PreviewURL;

                if (!m_urlsToPictures.ContainsKey(previewURL))
                {
                    return;
                }

                m_urlsToPictures.Remove(previewURL);
                // The picture is looked up by instance equality in the collection, while
                // membership was decided by PreviewURL. If it isn't found, an error is logged, but
                // the dictionary entry is already gone and the event and log call still go out.
                int index = m_pictures.IndexOf(picture);

                if (index == -1)
                {
                    if (Log.Error())
                    {
                        Log.Error("Picture removed from lightbox but it wasn't found in the collection");
                    }
                }
                else
                {
                    if (m_lightBoxOpened)
                    {
                        // The bitmap is destroyed only while the lightbox is open, matching
                        // AddPicture, which downloads only in that state.
                        m_pictures[index].Thumbnail.DestroyBitmapImage(ThumbnailContext.Lightbox);
                    }

                    m_pictures.RemoveAt(index);
                }

// ReSharper disable UseNullPropagation
                if (StateChanged != null)
// ReSharper restore UseNullPropagation
                {
                    StateChanged(previewURL, false);
                }

                LogLightboxPictureRemoved logService = new LogLightboxPictureRemoved(previewURL);
                logService.ExecuteBulk();
            }
        }

        /// <summary>
        /// Removes all the pictures
        /// </summary>
        public static void ClearAllPictures()
        {
            lock (m_lock)
            {
                // Thumbnail bitmaps are destroyed inside this same loop, so that happens only when
                // StateChanged has at least one subscriber.
                if (StateChanged != null)
                {
                    foreach (KeyValuePair<string, Picture> kvp in m_urlsToPictures)
                    {
                        StateChanged(kvp.Key, false);
                        kvp.Value.Thumbnail.DestroyBitmapImage(ThumbnailContext.Lightbox);
                    }
                }

                // Removes the head of the collection once per dictionary entry, relying on both
                // structures holding the same count; e.g. 3 entries mean three RemoveAt(0) calls.
                for (int i = 0; i < m_urlsToPictures.Count; ++i)
                {
                    m_pictures.RemoveAt(0);
                }

                foreach (string url in m_urlsToPictures.Keys)
                {
                    LogLightboxPictureRemoved logService = new LogLightboxPictureRemoved(url);
                    logService.ExecuteBulk();
                }

                // Cleared last, because the removal count and the logging loop above both read the
                // dictionary.
                m_urlsToPictures.Clear();
            }
        }

        /// <summary>
        /// Determines if a specific picture is in the lightbox
        /// </summary>
        /// <param name="picture">Picture</param>
        /// <returns>true if the picture is in the lightbox, false otherwise</returns>
        public static bool IsPictureInLightbox(Picture picture)
        {
            if (!IsPictureValid(picture))
            {
                return false;
            }

            bool isPictureInLightbox;

            lock (m_lock)
            {
                // Membership is by PreviewURL, so a different Picture instance with the same
                // preview URL counts as present.
                isPictureInLightbox = m_urlsToPictures.ContainsKey(picture.PreviewURL);
            }

            return isPictureInLightbox;
        }

        /// <summary>
        /// Called when the lightbox is opened
        /// </summary>
        public static void LightboxOpened()
        {
            lock (m_lock)
            {
                m_lightBoxOpened = true;

                // Starts a download for every current member; pictures added while open start
                // their own download in AddPicture.
                foreach (Picture picture in m_pictures)
                {
                    picture.Thumbnail.StartDownload(ThumbnailContext.Lightbox);
                }
            }

            // The log call is sent after the lock is released.
            LogLightboxOpened logService = new LogLightboxOpened();
            logService.ExecuteBulk();
        }

        /// <summary>
        /// Called when the lightbox is closed
        /// </summary>
        public static void LightboxClosed()
        {
            lock (m_lock)
            {
                m_lightBoxOpened = false;

                foreach (Picture picture in m_pictures)
                {
                    // Frees every member's lightbox bitmap; the pictures themselves stay in the
                    // lightbox.
                    picture.Thumbnail.DestroyBitmapImage(ThumbnailContext.Lightbox);
                }
            }

            LogLightboxClosed logService = new LogLightboxClosed();
            logService.ExecuteBulk();
        }
        #endregion
    }
}
