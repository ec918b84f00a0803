using Galvitix.Core.Favorites;
using Galvitix.Core.Lightbox;
using Galvitix.Core.Logging;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Local;
using Galvitix.Core.Serialization;
using Galvitix.Core.Settings;
using Galvitix.Core.Utils;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace Galvitix.Core.Pictures
{
    /// <summary>
    /// Represents a picture.
    /// </summary>
    [XmlInclude(typeof(FlickrPicture)), XmlInclude(typeof(FotoliaPicture)), XmlInclude(typeof(PhotoBucketPicture)), XmlInclude(typeof(LocalPicture)), XmlInclude(typeof(FacebookPicture)), XmlInclude(typeof(OneTwoThreeRfPicture))]
    public class Picture : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Null until first read; afterwards it keeps whatever was computed or set, even if Url
        /// changes later.
        /// </summary>
        private string m_shortUrl;
        private string m_displayUrl;
        private string m_purchaseUrl;
        private bool m_isDetailed;
        private bool m_gettingDetails;
        private bool? m_isInFavorites;
        private bool? m_isInLightbox;
        private bool? m_wasDisplayed;
        /// <summary>
        /// Counts subscribers so the shared FavoritesManager event is hooked only for the first one
        /// and unhooked after the last one.
        /// </summary>
        private int m_favoritesStateChangedRegisteredCount;
        private int m_lightboxStateChangedRegisteredCount;

        #endregion

        #region Locks

        /// <summary>
        /// Each cached state has its own lock, so reading one state never blocks on another.
        /// </summary>
        private readonly object m_isInFavoritesLock = new object();
        private readonly object m_isInLightboxLock = new object();
        private readonly object m_wasDisplayedLock = new object();
        private readonly object m_favoritesStateChangedRegisteredLock = new object();
        private readonly object m_lightboxStateChangedRegisteredLock = new object();
        private readonly object m_detailsLock = new object();

        #endregion

        #region Events

        /// <summary>
        /// Private per-picture events that the public FavoritesStateChanged and
        /// LightboxStateChanged accessors add to and remove from.
        /// </summary>
        private event System.Action<Picture, bool> m_internalFavoritesStateChanged;
        private event System.Action<Picture, bool> m_internalLightboxStateChanged;
        public event System.Action<Picture> DetailsChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Subscribe to this event to get notified when this picture is added to or removed from the Favorites.
        /// This overrides the shared event that is provided by FavoritesManager.
        /// </summary>
        public event System.Action<Picture, bool> FavoritesStateChanged
        {
            add
            {
                lock (m_favoritesStateChangedRegisteredLock)
                {
                    m_internalFavoritesStateChanged += value;
                    m_favoritesStateChangedRegisteredCount++;

                    // is this the first registration?
                    if (m_favoritesStateChangedRegisteredCount > 1)
                        return;

                    // register to the shared event (this is done only once)
                    FavoritesManager.StateChanged += FavoritesManager_StateChanged;
                }
            }
            remove
            {
                lock (m_favoritesStateChangedRegisteredLock)
                {
                    // The count drops even when the handler was never added. It is reset to zero
                    // below so it cannot stay negative after extra removals.
                    m_internalFavoritesStateChanged -= value;
                    m_favoritesStateChangedRegisteredCount--;

                    // is this the last unregistration?
                    if (m_favoritesStateChangedRegisteredCount > 0)
                        return;

                    // unregister from the shared event
                    FavoritesManager.StateChanged -= FavoritesManager_StateChanged;
                    // Resets the count after the last unsubscribe, including when more removals
                    // than additions pushed it below zero.
                    m_favoritesStateChangedRegisteredCount = 0;
                }
            }
        }

        /// <summary>
        /// Subscribe to this event to get notified when this picture is added to or removed from the Lightbox.
        /// This overrides the shared event that is provided by LightboxManager.
        /// </summary>
        public event System.Action<Picture, bool> LightboxStateChanged
        {
            add
            {
                lock (m_lightboxStateChangedRegisteredLock)
                {
                    m_internalLightboxStateChanged += value;
                    m_lightboxStateChangedRegisteredCount++;

                    // is this the first registration?
                    if (m_lightboxStateChangedRegisteredCount > 1)
                        return;

                    // register to the shared event (this is done only once)
                    LightboxManager.StateChanged += LightboxManager_StateChanged;
                }
            }
            remove
            {
                lock (m_lightboxStateChangedRegisteredLock)
                {
                    // Same rules as the favorites remove accessor: the count is reset to zero
                    // after the last unsubscribe.
                    m_internalLightboxStateChanged -= value;
                    m_lightboxStateChangedRegisteredCount--;

                    // is this the last unregistration?
                    if (m_lightboxStateChangedRegisteredCount > 0)
                        return;

                    // unregister from the shared event
                    LightboxManager.StateChanged -= LightboxManager_StateChanged;
                    m_lightboxStateChangedRegisteredCount = 0;
                }
            }
        }

        #endregion

        #region C'tor

        /// <summary>
        /// Used by XML deserialization. Every reference-type member gets a non-null default so
        /// callers can use Owner, Sizes and the rest without null checks.
        /// </summary>
        public Picture()
        {
            // it's detailed until set otherwise
            // (the reason is that sub types that do not have details should not be affected)
            m_isDetailed = true;
            m_gettingDetails = false;

            Url = null;
            Title = null;

            IsLocal = false;
            IsForSale = false;
            // PreviewSize selects which entry in Sizes supplies PreviewURL, Equals and
            // GetHashCode.
            PreviewSize = Size.Original;
            DateTaken = System.DateTime.MinValue;
            DatePublished = System.DateTime.MinValue;
            ProviderType = null;
            Owner = new PictureOwner();
            Album = new PictureAlbum();
            License = new PictureLicense();
            Copyright = new PictureCopyright();
            Sizes = new PictureSizeDictionary();
            Tags = new SerializableList<PictureTag>();
            MicrostockLicenses = new SerializableDictionary<PictureMicrostockLicense, PictureMicrostockLicenseDetails>();
        }

        public Picture(string url, string title, ProviderType providerType)
            : this()
        {
            Url = url;
            Title = title;
            ProviderType = providerType;
        }

        #endregion

        #region Properties (Serialized)

        /// <summary>
        /// The "real" site url of the picture. This is where the picture was originally found.
        /// </summary>
        public string Url { get; set; }
        public bool IsLocal { get; set; }
        public bool IsForSale { get; set; }
        public string Title { get; set; }
        public Size PreviewSize { get; set; }
        public System.DateTime DateTaken { get; set; }
        public System.DateTime DatePublished { get; set; }
        public PictureOwner Owner { get; set; }
        public PictureAlbum Album { get; set; }
        public ProviderType ProviderType { get; set; }
        public PictureLicense License { get; set; }
        public PictureCopyright Copyright { get; set; }
        public PictureSizeDictionary Sizes { get; set; }
        public SerializableList<PictureTag> Tags { get; set; }
        public string OriginatingQuery { get; set; }

        public SerializableDictionary<PictureMicrostockLicense, PictureMicrostockLicenseDetails> MicrostockLicenses { get; set; }

        /// <summary>
        /// The Url that displays the picture (usually smaller and nicer than Url).
        /// If empty then <see cref="Url"/> is used.
        /// </summary>
        public string DisplayUrl
        {
            get { return !StringUtil.IsWhitespaceOrNullOrBlank(m_displayUrl) ? m_displayUrl : Url; }
            set { m_displayUrl = value; }
        }

        /// <summary>
        /// The Url that the user is directed to when clicking on the 'Buy' button.
        /// If empty then <see cref="Url"/> is used.
        /// </summary>
        public string PurchaseUrl
        {
            get { return !StringUtil.IsWhitespaceOrNullOrBlank(m_purchaseUrl) ? m_purchaseUrl : Url; }
            set { m_purchaseUrl = value; }
        }

        /// <summary>
        /// Gets or sets the URL of the site that is displayed in the tooltip.
        /// By default, it returns the host name of <see cref="Url"/>.
        /// </summary>
        public string ShortUrl
        {
            get
            {
                // Built once from Url. A relative or malformed Url makes the Uri constructor throw
                // here.
                if ((m_shortUrl == null) && (Url != null))
                {
                    System.Uri url = new System.Uri(Url);
                    m_shortUrl = IsLocal ? url.LocalPath : url.Scheme + "://" + url.Host;
                }
                return m_shortUrl;
            }
            set
            {
                m_shortUrl = value;
                if (m_shortUrl != null && !m_shortUrl.StartsWith("http://") && !m_shortUrl.StartsWith("https://"))
                    m_shortUrl = "http://" + m_shortUrl;
            }
        }

        [XmlIgnore]
        public PictureSize this[Size size]
        {
            get { return Sizes[size]; }
            set { Sizes[size] = value; }
        }

        [XmlIgnore]
        public virtual Thumbnail Thumbnail
        {
            get { return Sizes[Size.Thumbnail] as Thumbnail; }
            set { Sizes[Size.Thumbnail] = value; }
        }

        #endregion

        #region Properties (Non-Serialized)

        /// <summary>
        /// Returns true if this instance has details, false otherwise.
        /// </summary>
        [XmlIgnore]
        public virtual bool IsDetailed
        {
            get
            {
                // True until a subtype or a finished fetch says otherwise; see the constructor.
                if (m_isDetailed)
                    return true;

                // if we are getting the details then we are not finished so return immediately
                if (m_gettingDetails)
                    return false;

                // Both branches return false at this point; the separate m_gettingDetails check
                // only makes the in-progress case explicit.
                return m_isDetailed;
            }
        }

        [XmlIgnore]
        public bool IsInFavorites
        {
            get
            {
                lock (m_isInFavoritesLock)
                {
                    // do these first calls just to fill m_isInFavorites, if it didn't already get a value from the event
                    if (!m_isInFavorites.HasValue)
                    {
                        m_isInFavorites = FavoritesManager.IsPictureInFavorites(this);
                        // LastFavoritesTags is only filled on this first lookup, so it stays null
                        // until IsInFavorites has been read once.
                        LastFavoritesTags = FavoritesManager.GetPictureTags(this).ToList();
                    }

                    return m_isInFavorites.Value;
                }
            }
        }

        [XmlIgnore]
        public bool IsInLightbox
        {
            get
            {
                lock (m_isInLightboxLock)
                {
                    // do these first calls just to fill m_isInLightbox, if it didn't already get a value from the event
                    if (!m_isInLightbox.HasValue)
                        m_isInLightbox = LightboxManager.IsPictureInLightbox(this);

                    return m_isInLightbox.Value;
                }
            }
        }

        [XmlIgnore]
        public bool WasDisplayed
        {
            get
            {
                lock (m_wasDisplayedLock)
                {
                    // do these first calls just to fill m_wasDisplayed, if it didn't already get a value from the event
                    if (!m_wasDisplayed.HasValue)
                        m_wasDisplayed = DisplayedPicturesManager.WasPictureDisplayed(this);

                    return m_wasDisplayed.Value;
                }
            }
        }

        [XmlIgnore]
        public List<Galvitix.Core.Favorites.Tag> LastFavoritesTags { get; private set; }

        [XmlIgnore]
        public string PreviewURL
        {
            get
            {
                // Returned lowercased so it matches the previewURL passed by the state-changed
                // events, which are compared with plain string equality.
                PictureSize preview = Sizes[PreviewSize];
                if (preview != null)
                    return preview.Url == null ? null : preview.Url.ToLower();

                return null;
            }
        }

        [XmlIgnore]
        public Size LargestSize
        {
            get
            {
                // Locked because Sizes may be changed by a details fetch on another thread.
                // First() throws if Sizes is empty.
                lock (Sizes.SyncRoot)
                    return Sizes.Keys.OrderByDescending(s => s).First();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Starts at most one background fetch per picture. Repeated calls while a fetch is
        /// running, or after the picture is detailed, return at once.
        /// </summary>
        public void GetDetails()
        {
            // because IsDetailed here might be false because we're CURRENTLY getting the details,
            // and because anyone could call this method, we take no chances and use a lock to sync everything.
            lock (m_detailsLock)
            {
                if (m_gettingDetails || IsDetailed)
                {
                    return;
                }

                // Set inside the lock before the fetch is queued, so a second caller cannot start
                // a duplicate fetch.
                m_gettingDetails = true;

                // we can't change our own state until we get the details
                AsyncHelper.FireAndForget(GetDetailsAsync);
            }
        }

        /// <summary>
        /// Fires the <see cref="DetailsChanged"/> event. Sub classes that override <see cref="GetDetails"/>
        /// and do not call this base class's method must call this method once.
        /// </summary>
        public void FireDetailsChangedEvent()
        {
            if (DetailsChanged != null)
                DetailsChanged(this);
        }

        /// <summary>
        /// Invokes <see cref="PropertyChanged"/> with <see cref="WasDisplayed"/> as a parameter.
        /// </summary>
        public void SetWasDisplayed()
        {
            lock (m_wasDisplayedLock)
            {
                m_wasDisplayed = true;
            }

            if (PropertyChanged != null)
            {
                try
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("WasDisplayed"));
                }
                catch (System.Exception)
                {
                    // PropertyChanged can, somehow, equal null in the middle of the if

                    if (Log.Warn())
                        Log.Warn("Picture.SetWasDisplayed: PropertyChanged changed to null in the middle");
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread. InternalGetDetails exceptions are logged and not rethrown.
        /// </summary>
        private void GetDetailsAsync()
        {
            try
            {
                InternalGetDetails();
            }
            catch (System.Exception ex)
            {
                if (Log.Error())
                    Log.Error(string.Format("Exception caught while getting details for {0}", this), ex);
            }
            finally
            {
                // The finally block always marks the picture detailed and clears the busy flag,
                // even after a failure, so GetDetails will not try again. DetailsChanged is raised
                // on the worker thread.
                m_isDetailed = true;
                m_gettingDetails = false;

                if (DetailsChanged != null)
                    DetailsChanged(this);
            }
        }

        /// <summary>
        /// Gets the details for this instance.
        /// This method is called on a non-UI thread and will only be called once.
        /// Overrides should call the base method.
        /// </summary>
        protected virtual void InternalGetDetails()
        {
        }

        #endregion

        #region Event handlers

        private void FavoritesManager_StateChanged(string previewURL, bool state)
        {
            // The shared event fires for every picture, so each instance filters by its own
            // lowercased preview URL.
            if (previewURL != PreviewURL)
                return;

            // protect both races- the one that occurs when changing m_isInFavorites field in here (#1)
            // as well as when reading it in getProp (#2):
            // #1 (first race because both this method and a UI change will cause it, and this method might get the lock first)
            // #2 (second race because if this event was fired, it means that the state has changed- therefore getProp is not using the right value)
            // some invocations are for the cached shortcuts: a different "shortcut" refers to the same picture

            lock (m_isInFavoritesLock)
            {
                // The cache update and the notification to subscribers happen under the state
                // lock. A concurrent IsInFavorites read therefore sees either the old value or the
                // new one, never a value that subscribers have not yet been told about.
                m_isInFavorites = state;

                lock (m_favoritesStateChangedRegisteredLock)
                {
                    if (m_internalFavoritesStateChanged != null)
                        m_internalFavoritesStateChanged(this, state);
                }
            }
        }

        private void LightboxManager_StateChanged(string previewURL, bool state)
        {
            if (previewURL != PreviewURL)
                return;

            // see FavoritesManager_StateChanged for more info
            lock (m_isInLightboxLock)
            {
                m_isInLightbox = state;

                lock (m_lightboxStateChangedRegisteredLock)
                {
                    if (m_internalLightboxStateChanged != null)
                        m_internalLightboxStateChanged(this, state);
                }
            }
        }

        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            Picture other = obj as Picture;
            if (other == null)
                return false;

            // Equality is based only on the preview entry's URL, compared case-insensitively. Two
            // pictures without a preview entry are never equal, not even to themselves.
            var thisPreview = this.Sizes[this.PreviewSize];
            var otherPreview = other.Sizes[other.PreviewSize];
            if (thisPreview == null || otherPreview == null)
                return false;

            // two pictures are considered equal if their previews are the same
            return otherPreview.Url.ToLower() == thisPreview.Url.ToLower();
        }

        public override int GetHashCode()
        {
            var preview = Sizes[PreviewSize];
            if (preview == null)
                return -1;

            // The hash uses the lowercased URL, matching the case-insensitive comparison in Equals.
            return preview.Url.ToLower().GetHashCode();
        }

        #endregion
    }
}
