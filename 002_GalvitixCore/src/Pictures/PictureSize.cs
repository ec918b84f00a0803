/*
 * Describes one picture at one size and downloads it into the cache chosen by that size. File
 * name, dimensions and file size are filled in lazily from the URL, the download's progress or the
 * downloaded file when they are not given. StartDownload registers the download with the cache and
 * starts a CancellableWebClient. The progress handler raises DownloadProgressChanged with a speed
 * and fills in the file size. The completion handler tells the cache the result, takes the local
 * path from it, raises DownloadCompleted, then reads any missing dimensions and raises
 * DetailsChanged. IsDownloaded, LocalUrl and the completion handler share m_localUrl.
 */
namespace Galvitix.Core.Pictures
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Xml.Serialization;
    using Galvitix.Core.Cache;
    using Galvitix.Core.Logging;
    using Galvitix.Core.Web;
    using Galvitix.Core.Utils;
    
    /// <summary>
    /// Picture size record that resolves missing file name, dimensions and file size lazily, and
    /// downloads itself into the original, thumbnail or preview cache.
    /// </summary>
    [XmlInclude(typeof(Thumbnail))]
    public class PictureSize
    {
        /// <summary>
        /// Zero means unknown. The Width, Height and FileSizeKb getters then try to read the value
        /// from the downloaded file.
        /// </summary>
        private int m_width;
        private int m_height;
        private int m_fileSizeKb;
        private string m_fileName;
        private string m_localUrl;
        /// <summary>
        /// Fixed in the constructor, so assigning Size later does not change which cache is used.
        /// </summary>
        private readonly CacheType m_cacheType;
        /// <summary>
        /// Replaced on each StartDownload, after the previous client's handlers are detached.
        /// </summary>
        private CancellableWebClient m_fileDownloader;
        /// <summary>
        /// Last computed speed in KB/s. It is recalculated at most once a second and reported with
        /// every progress event in between.
        /// </summary>
        private int m_lastDownloadSpeed;
        private long m_lastDownloadProgressChangtedSize;
        private DateTime m_lastDownloadProgressChangedTime;

        /// <summary>
        /// Lock taken by the LocalUrl getter and setter.
        /// </summary>
        private readonly object m_localUrlLock = new object();

        public event Action DetailsChanged;
        /// <summary>
        /// Raised with the success flag and the local path, or null when the download failed. It is
        /// not raised on cancellation.
        /// </summary>
        public virtual event Action<bool, string> DownloadCompleted;
        internal event Action<PictureSizeDownloadProgress> DownloadProgressChanged;

        /// <summary>
        /// Parameterless constructor that XmlSerializer needs. It starts with Original size, an
        /// empty URL and unknown dimensions.
        /// </summary>
        public PictureSize()
            : this(Size.Original, string.Empty, 0, 0)
        {
        }

        public PictureSize(Size size, string url, int width, int height)
            : this(size, url, width, height, 0)
        {
        }

        public PictureSize(Size size, string url, int width, int height, int fileSizeKb)
            : this(size, url, width, height, fileSizeKb, null)
        {
        }

        /// <summary>
        /// Url, Size, Width and Height are assigned before FileName because the FileName setter may
        /// build a fallback name from them. Any size other than Original or Thumbnail uses the
        /// preview cache.
        /// </summary>
        public PictureSize(Size size, string url, int width, int height, int fileSizeKb, string fileName)
        {
            Url = url;
            Size = size;
            Width = width;
            Height = height;
            FileName = fileName;
            FileSizeKb = fileSizeKb;
            m_cacheType = (Size == Size.Original ? CacheType.Original : (Size == Size.Thumbnail ? CacheType.Thumbnail : CacheType.Preview));
        }

        public string Url { get; set; }

        public Size Size { get; set; }

        public int Width
        {
            get
            {
                // Reads the file only while the width is still 0. If the file cannot be read, the
                // width stays 0 and the file is read again on the next call.
                if (m_width == 0 && IsDownloaded)
                {
                    GetDimensionsFromLocalFile();
                }

                return m_width;
            }
            set
            {
                m_width = value;
            }
        }

        public int Height
        {
            get
            {
                if (m_height == 0 && IsDownloaded)
                {
                    GetDimensionsFromLocalFile();
                }

                return m_height;
            }
            set
            {
                m_height = value;
            }
        }

        public string FileName
        {
            get
            {
                // Uses the last segment of Url as the name and caches it. A name with an invalid
                // file-name character, more than 100 characters, no extension, or one that makes
                // Path.GetFileName throw is replaced by "<size>_<width>x<height>.jpg". For
                // example, a URL ending in "photo.jpg?x=1" contains '?', so an unknown 800x600
                // picture gets "<size>_800x600.jpg", and "<size>_0x0.jpg" if its dimensions are
                // unknown and it is not downloaded.
                if (StringUtil.IsNullOrBlank(m_fileName))
                {
                    try
                    {
                        m_fileName = Path.GetFileName(Url);

                        foreach (char invalidChar in Path.GetInvalidFileNameChars())
                        {
                            if (m_fileName.Contains(invalidChar.ToString()))
                            {
                                m_fileName = string.Format("{0}_{1}x{2}.jpg", EnumUtil.EnumToString(Size), Width, Height);
                                break;
                            }
                        }

                        if (m_fileName.Length > 100 || StringUtil.IsWhitespaceOrNullOrBlank(Path.GetExtension(m_fileName)))
                        {
                            m_fileName = string.Format("{0}_{1}x{2}.jpg", EnumUtil.EnumToString(Size), Width, Height);
                        }
                    }
                    catch (Exception)
                    {
                        m_fileName = string.Format("{0}_{1}x{2}.jpg", EnumUtil.EnumToString(Size), Width, Height);
                    }
                }

                return m_fileName;
            }
            // Applies the same sanitizing as the getter except for the extension check. A null or
            // blank value is stored as is, so the getter derives a name from Url later.
            set
            {
                m_fileName = value;

                if (!StringUtil.IsNullOrBlank(m_fileName))
                {
                    foreach (char invalidChar in Path.GetInvalidFileNameChars())
                    {
                        if (m_fileName.Contains(invalidChar.ToString()))
                        {
                            m_fileName = string.Format("{0}_{1}x{2}.jpg", EnumUtil.EnumToString(Size), Width, Height);
                            break;
                        }
                    }

                    if (m_fileName.Length > 100)
                    {
                        m_fileName = string.Format("{0}_{1}x{2}.jpg", EnumUtil.EnumToString(Size), Width, Height);
                    }
                }
            }
        }

        public int FileSizeKb
        {
            get
            {
                // Integer division truncates, so 5000 bytes gives 4. A file under 1024 bytes gives
                // 0 and is read again on the next call.
                if (m_fileSizeKb == 0 && IsDownloaded)
                {
                    try
                    {
                        FileInfo file = new FileInfo(LocalUrl);
                        m_fileSizeKb = (int)file.Length / 1024;
                    }
                    catch (Exception)
                    {
                        if (Log.Warn())
                        {
                            Log.Warn("Failed getting length from local file: {0}", m_localUrl);
                        }
                    }
                }

                return m_fileSizeKb;
            }
            set
            {
                m_fileSizeKb = value;
            }
        }

        public string FileType
        {
            get
            {
                // Returns the extension upper-cased without its dot, so "photo.jpeg" gives "JPEG".
                if (StringUtil.IsWhitespaceOrNullOrBlank(FileName))
                {
                    return null;
                }

                return Path.GetExtension(FileName).ToUpper().Replace(".", string.Empty);
            }
        }

        /// <summary>
        /// Not serialized, and checked again on every read. A Url that names an existing file
        /// counts as downloaded and becomes the local path. Otherwise the cache lookup decides and
        /// overwrites m_localUrl with whatever it returns.
        /// </summary>
        [XmlIgnore]
        public bool IsDownloaded
        {
            get
            {
                try
                {
                    if (File.Exists(Url))
                    {   
                        // Regard the Url as a local path (like \\foo\bar\baz.jpg) if a file exists at that location.
                        m_localUrl = Url;
                        return true;
                    }
                }
                catch (Exception)
                {
                    // ignore
                }

                return CacheFactory.GetInstance(m_cacheType).TryGetImage(Url, out m_localUrl);
            }
        }

        /// <summary>
        /// False until StartDownload has created a client.
        /// </summary>
        [XmlIgnore]
        public virtual bool IsDownloading
        {
            get
            {
                return m_fileDownloader != null && m_fileDownloader.IsBusy;
            }
        }

        /// <summary>
        /// Asks the cache only while m_localUrl is null. A Url that is itself a local file path is
        /// recorded only by IsDownloaded.
        /// </summary>
        [XmlIgnore]
        public string LocalUrl
        {
            get
            {
                lock (m_localUrlLock)
                {
                    if (m_localUrl == null)
                    {
                        CacheFactory.GetInstance(m_cacheType).TryGetImage(Url, out m_localUrl);
                    }

                    return m_localUrl;
                }
            }
            protected set
            {
                lock (m_localUrlLock)
                {
                    m_localUrl = value;
                }
            }
        }

        /// <summary>
        /// Returns without raising DownloadCompleted when the picture is already downloaded. A
        /// second call while a download runs detaches the old client's handlers, so that client's
        /// events no longer reach this object.
        /// </summary>
        public virtual void StartDownload()
        {
            if (IsDownloaded)
            {
                // Already downloaded.
                return;
            }

            if (m_fileDownloader != null)
            {
                m_fileDownloader.DownloadFileCompleted -= FileDownloader_DownloadFileCompleted;
                m_fileDownloader.DownloadProgressChanged -= FileDownloader_DownloadProgressChanged;
            }

            m_fileDownloader = new CancellableWebClient();
            m_fileDownloader.DownloadFileCompleted += FileDownloader_DownloadFileCompleted;
            m_fileDownloader.DownloadProgressChanged += FileDownloader_DownloadProgressChanged;

            if (Log.Debug())
            {
                Log.Debug("Started downloading image from: {0}", Url);
            }

            // Resets the speed baseline so the first interval is measured from the start of the
            // download.
            m_lastDownloadProgressChangedTime = DateTime.Now;
            m_lastDownloadProgressChangtedSize = 0;

            // Specify the user token as the url in case we cancel this download we will get the original id back.
            m_fileDownloader.Download(Url, CacheFactory.GetInstance(m_cacheType).InsertImageBeingDownloaded(Url, FileName), Url);
        }

        /// <summary>
        /// Does nothing before the first StartDownload. If the client reports the download as
        /// cancelled, the completion handler tells the cache it failed and raises no
        /// DownloadCompleted.
        /// </summary>
        public void CancelDownload()
        {
            if (m_fileDownloader == null)
            {
                return;
            }

            // Cancel request (false = blocking).
            m_fileDownloader.CancelAsyncDownload(false);
        }

        public void CancelDownloadAsync()
        {
            if (m_fileDownloader == null)
            {
                return;
            }

            // Cancel request async.
            m_fileDownloader.AsyncCancelAsyncDownload();
        }

        /// <summary>
        /// Deletes the cached image only when it exists and no download is running.
        /// </summary>
        public virtual void DeleteDownload()
        {
            if (IsDownloaded && !IsDownloading)
            {
                CacheFactory.GetInstance(m_cacheType).DeleteImage(Url);
            }
        }

        /// <summary>
        /// The speed covers the bytes received since the last calculation, and the elapsed time is
        /// always over 1000 ms. For example, 2000 ms and 512000 new bytes give 1000 / 2000 * 512000
        /// = 256000, then 256000 / 1000 = 256 KB/s.
        /// </summary>
        private void FileDownloader_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            TimeSpan span = DateTime.Now.Subtract(m_lastDownloadProgressChangedTime);

            if (span.TotalMilliseconds > 1000)
            {
                m_lastDownloadProgressChangedTime = DateTime.Now;

                long bytesReceivedDiff = e.BytesReceived - m_lastDownloadProgressChangtedSize;
                m_lastDownloadProgressChangtedSize = e.BytesReceived;

                // Calculate the speed in kilobytes/second and make sure it doesn't throw if the calculation fails for whatever reason.
                try
                {
                    // Formula: 
                    // Bytes/MilisecondsTotal * BytesTransfered = Bytes/Milisecond = Bytes/(Milisecond * 1000) = Bytes/(Second) = KB/Second
                    m_lastDownloadSpeed = (int)((double)1000 / span.TotalMilliseconds * bytesReceivedDiff) / 1000;
                }
                catch (Exception)
                {
                }
            }

            if (DownloadProgressChanged != null)
            {
                DownloadProgressChanged(new PictureSizeDownloadProgress(e.ProgressPercentage, m_lastDownloadSpeed));
            }

            // In case we don't have any file size, this information is present while the dwonload progress is changed.
            if (m_fileSizeKb == 0)
            {
                m_fileSizeKb = (int)e.TotalBytesToReceive / 1024;

                if (DetailsChanged != null)
                {
                    DetailsChanged();
                }
            }
        }

        /// <summary>
        /// Detaches both handlers from this client before anything else. A cancelled download
        /// returns early, reporting failure to the cache without raising DownloadCompleted. An
        /// error reports failure and raises DownloadCompleted(false, null).
        /// </summary>
        private void FileDownloader_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            m_fileDownloader.DownloadFileCompleted -= FileDownloader_DownloadFileCompleted;
            m_fileDownloader.DownloadProgressChanged -= FileDownloader_DownloadProgressChanged;

            bool wasDownloaded = false;
            string localUrl = null;

            // Operation cancelled.
            if (e.Cancelled)
            {
                if (Log.Debug())
                {
                    Log.Debug("Cancelled downloading image from: {0}", Url);
                }

                CacheFactory.GetInstance(m_cacheType).ImageFinishedDownloading(Url, false);
                return;
            }

            // Error occured.
            else if (e.Error != null)
            {
                if (Log.Warn())
                {
                    Log.Warn(string.Format("Failed downloading image from: {0}", Url), e.Error);
                }

                CacheFactory.GetInstance(m_cacheType).ImageFinishedDownloading(Url, false);
            }
            // Success.
            else
            {
                if (Log.Debug())
                {
                    Log.Debug("Finished downloading image from: {0}", Url);
                }

                // Completion is reported to the cache the download was inserted into.
                m_localUrl = CacheFactory.GetInstance(m_cacheType).ImageFinishedDownloading(Url, true);

                if (!StringUtil.IsNullOrBlank(m_localUrl))
                {
                    wasDownloaded = true;
                    localUrl = m_localUrl;
                }
                else if (Log.Error())
                {
                    Log.Error("Image finished downloading but it's not in cache");
                }
            }

            if (DownloadCompleted != null)
            {
                DownloadCompleted(wasDownloaded, localUrl);
            }

            // Dimensions are read only after a successful download and only when one of them is
            // still unknown. DetailsChanged is raised after DownloadCompleted.
            if (wasDownloaded && localUrl != null && (m_width == 0 || m_height == 0))
            {
                // Get the height and width from the downloaded file (they might be missing).
                GetDimensionsFromLocalFile();

                if (DetailsChanged != null)
                {
                    DetailsChanged();
                }
            }
        }

        /// <summary>
        /// Refreshes the local path through IsDownloaded, then fills only the width or height that
        /// is still 0. The image is disposed so the file is not left open. A failed load is logged
        /// and leaves the dimensions at 0.
        /// </summary>
        private void GetDimensionsFromLocalFile()
        {
            if (IsDownloaded)
            {
                try
                {
                    using (System.Drawing.Image image = System.Drawing.Image.FromFile(LocalUrl))
                    {
                        if (m_width == 0)
                        {
                            m_width = (int)image.PhysicalDimension.Width;
                        }
                        if (m_height == 0)
                        {
                            m_height = (int)image.PhysicalDimension.Height; 
                        }
                    }
                }
                catch (Exception)
                {
                    if (Log.Warn())
                    {
                        Log.Warn("Failed getting dimensions from local file: {0}", m_localUrl);
                    }
                }
            }
        }

        /// <summary>
        /// Appends " - WxH" only when both dimensions are known. Reading Width and Height here may
        /// read the downloaded file.
        /// </summary>
        public override string ToString()
        {
            string retVal = Size.ToString();

            if (Width != 0 && Height != 0)
            {
                retVal = retVal + " - " + Width + "x" + Height;
            }

            return retVal;
        }
    }
}
