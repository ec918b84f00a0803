namespace Galvitix.Core.Pictures
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using System.Xml.Serialization;
    using Galvitix.Core.Logging;

    /// <summary>
    /// The thumbnail size of a picture. It downloads into the thumbnail cache and builds the
    /// bitmap the picture lists show while any view (<see cref="ThumbnailContext"/>) uses it. It
    /// also keeps, for each list, the elements that show it, so the lists can fade them in once
    /// the bitmap is there.
    /// </summary>
    public class Thumbnail : PictureSize, INotifyPropertyChanged
    {
        /// <summary>
        /// Local pictures can be large, so their bitmaps are decoded no wider than this.
        /// </summary>
        private const int LOCAL_DECODE_PIXEL_WIDTH = 256;

        private static readonly object ms_downloadingLock = new object();
        private static readonly List<Thumbnail> ms_downloading = new List<Thumbnail>();
        private static bool ms_isShutdown;

        private readonly object m_lock = new object();
        private readonly HashSet<ThumbnailContext> m_contexts = new HashSet<ThumbnailContext>();
        private readonly Dictionary<KeyValuePair<int, ElementContext>, DependencyObject> m_elements = new Dictionary<KeyValuePair<int, ElementContext>, DependencyObject>();

        /// <summary>
        /// The frozen BitmapImage, kept as its WindowsBase base type.
        /// </summary>
        private Freezable m_bitmapImage;

        public event Action<Thumbnail> BitmapImageCreated;
        public event PropertyChangedEventHandler PropertyChanged;

        public Thumbnail()
            : this(string.Empty)
        {
        }

        public Thumbnail(string url)
            : this(url, 0, 0)
        {
        }

        public Thumbnail(string url, int width, int height)
            : this(url, width, height, 0)
        {
        }

        public Thumbnail(string url, int width, int height, int fileSizeKb)
            : this(url, width, height, fileSizeKb, null)
        {
        }

        public Thumbnail(string url, int width, int height, int fileSizeKb, string fileName)
            : base(Size.Thumbnail, url, width, height, fileSizeKb, fileName)
        {
            DownloadCompleted += Thumbnail_DownloadCompleted;
        }

        /// <summary>
        /// The bitmap to show, null while no view uses it or it isn't built yet
        /// </summary>
        [XmlIgnore]
        public BitmapImage BitmapImage
        {
            get { return m_bitmapImage as BitmapImage; }
        }

        [XmlIgnore]
        public bool IsMouseOver { get; set; }

        /// <summary>
        /// Whether the last download or bitmap failed
        /// </summary>
        [XmlIgnore]
        public bool DownloadFailed { get; private set; }

        /// <summary>
        /// Cancels the thumbnail downloads in progress; no download starts afterwards.
        /// </summary>
        public static void Shutdown()
        {
            Thumbnail[] downloading;
            lock (ms_downloadingLock)
            {
                ms_isShutdown = true;
                downloading = ms_downloading.ToArray();
                ms_downloading.Clear();
            }

            foreach (Thumbnail thumbnail in downloading)
            {
                thumbnail.CancelDownloadAsync();
            }
        }

        /// <summary>
        /// Makes the bitmap for the view: it is built from the cache, or once the download ends,
        /// and BitmapImageCreated is raised then.
        /// </summary>
        public void StartDownload(ThumbnailContext context)
        {
            lock (m_lock)
            {
                bool isInUse = m_contexts.Count > 0;
                m_contexts.Add(context);
                if (isInUse && (m_bitmapImage != null || IsDownloading))
                {
                    return;
                }
                DownloadFailed = false;
            }

            if (IsDownloaded)
            {
                ThreadPool.QueueUserWorkItem(state => CreateBitmapImage());
                return;
            }

            lock (ms_downloadingLock)
            {
                if (ms_isShutdown)
                {
                    return;
                }
                ms_downloading.Add(this);
            }
            StartDownload();
        }

        /// <summary>
        /// Releases the bitmap once no view uses it any more.
        /// </summary>
        public void DestroyBitmapImage(ThumbnailContext context)
        {
            lock (m_lock)
            {
                m_contexts.Remove(context);
                if (m_contexts.Count > 0 || m_bitmapImage == null)
                {
                    return;
                }
                m_bitmapImage = null;
            }

            OnPropertyChanged("BitmapImage");
        }

        /// <summary>
        /// Keeps an element that shows this thumbnail in the list with the given id. When the
        /// bitmap is already there, BitmapImageCreated is raised again once the list has hooked
        /// it, so the new list's image is faded in too.
        /// </summary>
        public void AddElement(int id, ElementContext context, FrameworkElement element)
        {
            lock (m_lock)
            {
                m_elements[new KeyValuePair<int, ElementContext>(id, context)] = element;
                if (context != ElementContext.ImageGrid || m_bitmapImage == null)
                {
                    return;
                }
            }

            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(OnBitmapImageCreated));
        }

        public void RemoveElement(int id, ElementContext context)
        {
            lock (m_lock)
            {
                m_elements.Remove(new KeyValuePair<int, ElementContext>(id, context));
            }
        }

        /// <returns>The element, or null when the list has none for the context</returns>
        public object GetElement(int id, ElementContext context)
        {
            lock (m_lock)
            {
                DependencyObject element;
                return m_elements.TryGetValue(new KeyValuePair<int, ElementContext>(id, context), out element) ? element : null;
            }
        }

        private void Thumbnail_DownloadCompleted(bool wasDownloaded, string localUrl)
        {
            lock (ms_downloadingLock)
            {
                ms_downloading.Remove(this);
            }

            if (!wasDownloaded)
            {
                DownloadFailed = true;
                return;
            }

            CreateBitmapImage();
        }

        private void CreateBitmapImage()
        {
            Freezable bitmapImage;
            try
            {
                bitmapImage = LoadBitmapImage(LocalUrl, Url == LocalUrl);
            }
            catch (Exception ex)
            {
                if (Log.Warn())
                {
                    Log.Warn(string.Format("Failed creating the thumbnail bitmap of '{0}' from '{1}'", Url, LocalUrl), ex);
                }
                DownloadFailed = true;
                return;
            }

            lock (m_lock)
            {
                // No view uses it any more.
                if (m_contexts.Count == 0)
                {
                    return;
                }
                m_bitmapImage = bitmapImage;
            }

            OnPropertyChanged("BitmapImage");
            OnBitmapImageCreated();
        }

        /// <summary>
        /// Builds the frozen bitmap, which any thread may then use.
        /// </summary>
        private static Freezable LoadBitmapImage(string file, bool isLocalPicture)
        {
            var bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
            bitmapImage.UriSource = new Uri(Path.GetFullPath(file));
            if (isLocalPicture)
            {
                bitmapImage.DecodePixelWidth = LOCAL_DECODE_PIXEL_WIDTH;
            }
            bitmapImage.EndInit();
            bitmapImage.Freeze();
            return bitmapImage;
        }

        private void OnBitmapImageCreated()
        {
            if (BitmapImageCreated != null)
            {
                BitmapImageCreated(this);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
