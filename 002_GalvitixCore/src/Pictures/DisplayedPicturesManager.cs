/*
 * Remembers, for the whole process, which pictures have been shown, keyed by preview URL. Both
 * methods share one dictionary under one lock. A picture without a preview URL is never recorded
 * and always counts as not displayed.
 */
using System.Collections.Generic;

namespace Galvitix.Core.Pictures
{
    class DisplayedPicturesManager
    {
        private static readonly Dictionary<string, bool> m_shownPictures =
            new Dictionary<string, bool>();
        private static readonly object m_lock = new object();

        public static bool WasPictureDisplayed(Picture picture)
        {
            if (picture.PreviewURL == null)
            {
                return false;
            }
            bool isDisplayed;
            lock (m_lock)
            {
                isDisplayed = m_shownPictures.ContainsKey(picture.PreviewURL);
            }
            return isDisplayed;
        }

        public static void AddPicture(Picture picture)
        {
            if (picture.PreviewURL == null)
            {
                return;
            }
            lock (m_lock)
            {
                if (!m_shownPictures.ContainsKey(picture.PreviewURL))
                {
                    m_shownPictures.Add(picture.PreviewURL, true);
                }
                // The picture is flagged even when its URL was already recorded, so a second
                // Picture object with the same URL is marked too.
                picture.SetWasDisplayed();
            }
        }
    }
}
