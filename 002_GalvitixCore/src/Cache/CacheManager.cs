/*
 * Keeps an on-disk cache of downloaded images, keyed by lowercased URL, with each file in its own
 * GUID-named folder under CacheFolder. A caller reserves a path with InsertImageBeingDownloaded,
 * writes the file there, then calls ImageFinishedDownloading. That call either registers the file
 * and evicts the oldest entries when a limit is exceeded, or deletes the folder. Evicted and
 * deleted files are queued in m_itemsToDelete and removed by a housekeeping thread that the
 * constructor starts and the static Shutdown stops. The index, its order, the delete queue and the
 * total size are read from the serializer's data, and SaveSettings writes that data back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Galvitix.Core.Logging;
using Galvitix.Core.Serialization;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Cache
{
    /// <summary>
    /// Subclasses supply the limits and locations. Their overrides are read inside this base
    /// constructor, before any subclass constructor body runs, so they must not depend on subclass
    /// fields set there.
    /// </summary>
    abstract class CacheManager
    {
        /// <summary>
        /// Converts MaxSize from megabytes to bytes. The limit check multiplies in int, so the
        /// result fits only while MaxSize stays below 2048.
        /// </summary>
        private const int BYTES_IN_MB = 1024 * 1024;
        /// <summary>
        /// 600,000 ms. After each pass, the housekeeping thread waits this long for shutdown before
        /// it looks at the delete queue again.
        /// </summary>
        private const int HOUSEKEEPING_TIMEOUT = 1000 * 60 * 10; // 10 minutes

        /// <summary>
        /// Maps a lowercased URL to its relative path (GUID folder plus file name) for downloads
        /// that are reserved but not finished. It lives only in memory and is guarded by m_lock.
        /// </summary>
        private readonly Dictionary<string, string> m_itemsBeingDownloaded = new Dictionary<string, string>();

        /// <summary>
        /// URLs in the order they were registered, oldest first. Lookups don't reorder this list,
        /// so eviction removes the earliest-inserted entries.
        /// </summary>
        private readonly List<string> m_orderedItems;
        /// <summary>
        /// Maps a lowercased URL to the relative path of each finished file. It is kept in step
        /// with m_orderedItems.
        /// </summary>
        private readonly Dictionary<string, string> m_items;
        /// <summary>
        /// Absolute file paths whose folders the housekeeping thread still has to delete, guarded
        /// by m_lockDeleteItems. The list is loaded from the serializer data, so deletions queued
        /// in an earlier run are picked up at startup.
        /// </summary>
        private readonly List<string> m_itemsToDelete;

        private readonly ISerializer<CacheManagerSettings> m_serializer;
        /// <summary>
        /// Signalled while deletions are pending. Housekeeping resets it only once the queue is
        /// empty, so failed deletions keep it set.
        /// </summary>
        private readonly ManualResetEvent m_hasItemsToDelete = new ManualResetEvent(false);
        /// <summary>
        /// m_lock guards the index and the pending-download map, and m_lockDeleteItems guards only
        /// the delete queue. When both are held, m_lock is taken first. The housekeeping thread
        /// takes only the second lock, so it never waits on cache lookups.
        /// </summary>
        private readonly object m_lock = new object();
        private readonly object m_lockDeleteItems = new object();

        protected abstract bool LimitSize { get; }
        protected abstract int MaxSize { get; }
        protected abstract int MaxItems { get; }
        protected abstract string SerializerFile { get; }
        protected abstract string CacheFolder { get; }

        #region Constructor

        /// <summary>
        /// Saved state is loaded before Startup, because Startup may clear it and signals
        /// housekeeping for any deletions left in it. Both AppDomain events are hooked so
        /// unfinished downloads are removed however the process ends.
        /// </summary>
        internal CacheManager()
        {
            m_serializer = new XmlSerializer<CacheManagerSettings>(SerializerFile);
            m_serializer.Load();
            m_items = m_serializer.Data.Items;
            m_orderedItems = m_serializer.Data.OrderedItems;
            m_itemsToDelete = m_serializer.Data.ItemsToDelete;
            Startup(); 
            AppDomain.CurrentDomain.DomainUnload += ClearUnncessaryCacheObjects;
            AppDomain.CurrentDomain.ProcessExit += ClearUnncessaryCacheObjects;
        }

        #endregion Constructor

        #region Private Methods

        /// <summary>
        /// The id is either a bare GUID (an item's folder) or a relative GUID/file path.
        /// </summary>
        private string GetImagePathInCache(string id)
        {
            return Path.Combine(CacheFolder, id);
        }

        /// <summary>
        /// Runs on its own thread. Each pass copies the queue under m_lockDeleteItems, so the slow
        /// disk work runs without the lock and new entries can be queued meanwhile. After a pass
        /// the thread waits HOUSEKEEPING_TIMEOUT for shutdown, then blocks in WaitAny again. A
        /// deletion queued while it is blocked is handled at once, but one queued during the
        /// ten-minute wait is handled only when that wait ends. Entries that fail stay queued and
        /// keep the event set, so they are retried every cycle.
        /// </summary>
        private void CacheManagerHouseKeeping()
        {
            WaitHandle[] waitHandles = new WaitHandle[] { m_hasItemsToDelete, ms_shutdownInvoked };
            List<string> deletedImages = new List<string>();

            do
            {
                // WaitAny returns the lowest signalled index. If deletions and shutdown are
                // signalled together, the deletions are handled first and the loop condition then
                // ends the thread.
                int waitResult = WaitHandle.WaitAny(waitHandles);
                if (waitResult == 1) // shutdown
                {
                    if (Log.Info())
                    {
                        Log.Info("Core.Cache.PreviewCacheManager HouseKeeping has ended");
                    }
                    return;
                }

                List<string> itemsToDeleteList;
                lock (m_lockDeleteItems)
                {
                    itemsToDeleteList = new List<string>(m_itemsToDelete);
                }

                foreach (var item in itemsToDeleteList)
                {
                    try
                    {
                        // A missing file counts as already deleted, so it leaves the queue.
                        if (!File.Exists(item))
                        {
                            deletedImages.Add(item);
                            continue;
                        }

                        FileInfo fileInfo = new FileInfo(item);

                        if (fileInfo.DirectoryName == null)
                        {
                            continue;
                        }

                        // Each cached file sits alone in its GUID folder, so deleting that folder
                        // recursively removes the file and the folder together.
                        Directory.Delete(fileInfo.DirectoryName, true);
                        deletedImages.Add(item);
                    }
                    catch { }
                }

                // Paths that threw were never added to deletedImages, so they stay queued for the
                // next cycle.
                if (deletedImages.Count > 0)
                {
                    lock (m_lockDeleteItems)
                    {
                        foreach (var item in deletedImages)
                        {
                            m_itemsToDelete.Remove(item);
                        }

                        // The event is reset only when the queue is empty. Entries added by
                        // another thread since the copy was taken keep it set.
                        if (m_itemsToDelete.Count == 0)
                        {
                            m_hasItemsToDelete.Reset();
                        }
                    }

                    deletedImages.Clear();
                }
            } while (!ms_shutdownInvoked.WaitOne(HOUSEKEEPING_TIMEOUT));

            if (Log.Info())
            {
                Log.Info("Core.Cache.PreviewCacheManager HouseKeeping has ended");
            }
        }



        /// <summary>
        /// Called from ImageFinishedDownloading with m_lock already held, which the re-entrant
        /// monitor allows. It evicts from the front of m_orderedItems until both size and count
        /// drop to 70% of their limits. With MaxSize 150 and MaxItems 1000, the targets are
        /// 110,100,480 bytes and 700 items. The size target is checked even when LimitSize is
        /// false. Files are only queued here, and the housekeeping thread deletes them.
        /// </summary>
        private void ClearSomeRoomInCache()
        {
            lock (m_lock)
            {
                int nErrorCount = 0;
                int maxCacheSizeBytes = (int)(0.7 * MaxSize * BYTES_IN_MB);
                int maxItems = (int)(0.7 * MaxItems);
                List<string> itemsToDelete = new List<string>();

                while (m_serializer.Data.CacheSize > maxCacheSizeBytes
                    || m_items.Count > maxItems)
                {
                    try
                    {
                        // Stops with one item left, so the newest entry stays even if it alone
                        // exceeds the size target.
                        if (m_orderedItems.Count == 1)
                        {
                            if (Log.Info())
                            {
                                Log.Info("Finished clearing some cache because only one item left");
                            }
                            break;
                        }

                        string currentUrl = m_orderedItems[0];
                        string filetoRemove = GetImagePathInCache(m_items[currentUrl]);

                        m_orderedItems.RemoveAt(0);
                        m_items.Remove(currentUrl);

                        if (File.Exists(filetoRemove))
                        {
                            FileInfo fileToDelete = new FileInfo(filetoRemove);
                            // Clears the ReadOnly flag that was set when the file was registered,
                            // so the later recursive folder delete isn't refused.
                            fileToDelete.Attributes = FileAttributes.Normal;
                            long size = fileToDelete.Length;
                            if (fileToDelete.DirectoryName != null)
                            {
                                itemsToDelete.Add(filetoRemove);
                            }

                            // CacheSize drops when the file is queued, not when it is actually
                            // removed. A file already missing from disk subtracts nothing.
                            m_serializer.Data.CacheSize -= size;
                        }
                        else if (Log.Error())
                        {
                            Log.Error("Tried to delete a file from cache but file wasn't found on disk");
                        }
                    }
                    catch (Exception ex)
                    {
                        if (Log.Error())
                        {
                            Log.Error("Failed clearing room in cache, will continue trying", ex);
                        }
                        // Three exceptions end this round. The limits are checked again on the
                        // next successful download.
                        if (++nErrorCount == 3)
                        {
                            if (Log.Fatal())
                            {
                                Log.Fatal("Failed clearing room in cache, stopped trying for now!", ex);
                            }
                            break;
                        }
                    }
                }

                if (itemsToDelete.Count > 0)
                {
                    // Taken while m_lock is still held, which keeps the lock order.
                    lock (m_lockDeleteItems)
                    {
                        m_itemsToDelete.AddRange(itemsToDelete);
                        m_hasItemsToDelete.Set();
                    }
                }

                if (Log.Info())
                {
                    Log.Info("Finished clearing cache (fired deleting thread)");
                }
            }
        }

        /// <summary>
        /// If the cache folder is missing, the saved index points at nothing. The folder is
        /// recreated and the index, the order list and the delete queue are emptied. Errors are
        /// only logged, so construction carries on.
        /// </summary>
        private void Startup()
        {
            lock (m_lock)
            {
                try
                {
                    if (!Directory.Exists(CacheFolder))
                    {
                        Directory.CreateDirectory(CacheFolder);

                        if (m_items.Count > 0)
                        {
                            if (Log.Fatal())
                            {
                                Log.Fatal("Cache folder has been deleted since last use, will reset cache now");
                            }

                            m_items.Clear();
                            m_orderedItems.Clear();

                            lock (m_lockDeleteItems)
                            {
                                m_itemsToDelete.Clear();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (Log.Fatal())
                    {
                        Log.Fatal("Failed starting cache!!", ex);
                    }
                }
            }

            lock (m_lockDeleteItems)
            {
                // Deletions left from an earlier run are signalled so the first housekeeping pass
                // handles them.
                if (m_itemsToDelete.Count > 0)
                {
                    m_hasItemsToDelete.Set();
                }
            }

            // IsBackground isn't set, so this foreground thread keeps the process alive until
            // Shutdown is called.
            Thread houseKeeping = new Thread(CacheManagerHouseKeeping) { Name = "CacheManagerHouseKeeping" };
            houseKeeping.Start();
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Reserves a fresh GUID folder and returns the absolute path to write the download to; for
        /// example, "a.jpg" gives CacheFolder/guid/a.jpg. It returns an empty string if the URL is
        /// already pending or cached. URLs are lowercased, so keys match case-insensitively. If the
        /// folder can't be created, the error is logged and the path is still reserved and
        /// returned.
        /// </summary>
        public string InsertImageBeingDownloaded(string url, string fileName)
        {
            lock (m_lock)
            {
                url = url.ToLower();

                if (m_itemsBeingDownloaded.ContainsKey(url))
                {
                    if (Log.Warn())
                    {
                        Log.Warn("InsertImageBeingDownloaded: Image {0} is already being downloaded", url);
                    }
                    return ("");
                }

                if (m_items.ContainsKey(url))
                {
                    if (Log.Warn())
                    {
                        Log.Warn("InsertImageBeingDownloaded: Image {0} is already in cache", url);
                    }
                    return ("");
                }

                Guid gGuid = Guid.NewGuid();
                try
                {
                    Directory.CreateDirectory(GetImagePathInCache(gGuid.ToString()));
                }
                catch (Exception ex)
                {
                    if (Log.Error())
                    {
                        Log.Error("InsertImageBeingDownloaded: Failed creating directory, file can't be downloaded", ex);
                    }
                }

                string relativePathFileName = Path.Combine(gGuid.ToString(), fileName);

                m_itemsBeingDownloaded.Add(url, relativePathFileName);
                return GetImagePathInCache(relativePathFileName);
            }
        }

        /// <summary>
        /// Must follow InsertImageBeingDownloaded for the same URL; otherwise it logs and returns
        /// an empty string. On success the file joins the index as the newest entry, is marked
        /// read-only and has its size added, and eviction runs when a limit is exceeded. On failure
        /// the GUID folder is deleted. Either way the pending entry is dropped and the absolute
        /// path is returned.
        /// </summary>
        public string ImageFinishedDownloading(string url, bool success)
        {
            string cachePath = string.Empty;

            lock (m_lock)
            {
                url = url.ToLower();
                if (!m_itemsBeingDownloaded.ContainsKey(url))
                {
                    if (Log.Error())
                    {
                        Log.Error("ImageFinishedDownloading: item wasn't found in items being downloaded list");
                    }
                    return cachePath;
                }

                cachePath = GetImagePathInCache(m_itemsBeingDownloaded[url]);

                if (success)
                {
                    m_items.Add(url, m_itemsBeingDownloaded[url]);
                    m_orderedItems.Add(url);

                    try
                    {
                        FileInfo fileInfo = new FileInfo(cachePath);
                        fileInfo.Attributes = FileAttributes.ReadOnly;
                        m_serializer.Data.CacheSize += fileInfo.Length;

                        // With MaxSize 150, the byte limit is 157,286,400. The count limit applies
                        // whether or not LimitSize is set.
                        if ((LimitSize && m_serializer.Data.CacheSize > MaxSize * BYTES_IN_MB) 
                            || m_items.Count > MaxItems)
                        {
                            ClearSomeRoomInCache();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (Log.Error())
                        {
                            Log.Error("ImageFinishedDownloading: Couldn't get file size", ex);
                        }
                    }
                }
                else
                {
                    // failed, delete all image directory
                    try
                    {
                        if (File.Exists(cachePath))
                        {
                            FileInfo info = new FileInfo(cachePath);
                            if (info.DirectoryName != null)
                            {
                                Directory.Delete(info.DirectoryName, true);
                            }
                            else if (Log.Error())
                            {
                                Log.Error("Image finished downloading with failure and file {0} exists, but couldn't get directory name from fileInfo to delete it", cachePath);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (Log.Error())
                        {
                            Log.Error("Failed deleting cancelled downloaded file", ex);
                        }
                    }
                }

                m_itemsBeingDownloaded.Remove(url);
            }

            return cachePath;
        }

        /// <summary>
        /// Returns true and the absolute path only when the URL is indexed and its file exists. If
        /// the file is missing from disk, or checking it throws, the URL is dropped from the index
        /// and the order list, so a later download can cache it again.
        /// </summary>
        public bool TryGetImage(string url, out string cachePath)
        {
            string relativePath;

            lock (m_lock)
            {
                cachePath = string.Empty;

                if (url == null)
                {
                    return false;
                }

                url = url.ToLower();

                if (!m_items.TryGetValue(url, out relativePath))
                {
                    return false;
                }

                cachePath = GetImagePathInCache(relativePath);

                try
                {
                    if (!File.Exists(cachePath))
                    {
                        if (Log.Error())
                        {
                            Log.Error("TryGetImage: File {0} is supposed to be in cache but it's not on disk, so removing it from cache", cachePath);
                        }
                        m_items.Remove(url);
                        m_orderedItems.Remove(url);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    if (Log.Error())
                    {
                        Log.Error(string.Format("TryGetImage: Couldn't determine if file {0} exists on disk so returning false and removing it from cache", cachePath), ex);
                    }

                    m_items.Remove(url);
                    m_orderedItems.Remove(url);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Calls TryGetImage while already holding m_lock, which the re-entrant monitor allows. A
        /// stale entry is dropped there and only warned about here. The index entries go at once,
        /// and the file's folder is left to the housekeeping thread.
        /// </summary>
        public void DeleteImage(string url)
        {
            lock (m_lock)
            {
                url = url.ToLower();
                string imagePath;
                if (!TryGetImage(url, out imagePath))
                {
                    if (Log.Warn())
                    {
                        Log.Warn("DeleteImage requested for url {0}, but image isn't in cache", url);
                    }
                    return;
                }

                m_items.Remove(url);
                m_orderedItems.Remove(url);

                try
                {
                    FileInfo fileToDelete = new FileInfo(imagePath);
                    fileToDelete.Attributes = FileAttributes.Normal;
                    m_serializer.Data.CacheSize -= fileToDelete.Length;
                }
                catch (Exception ex)
                {
                    if (Log.Error())
                    {
                        Log.Error("DeleteImage: Couldn't reset attributes or get file size", ex);
                    }
                }

                lock (m_lockDeleteItems)
                {
                    // CacheSize is reduced above, as in eviction.
                    m_itemsToDelete.Add(imagePath);
                    m_hasItemsToDelete.Set();
                }
            }
        }

        /// <summary>
        /// Nothing in this class calls it, so index and size changes reach the file only when a
        /// caller does.
        /// </summary>
        public void SaveSettings()
        {
            m_serializer.Save();
        }

        public void Initialize() { }

        #endregion Public Methods

        #region Static

        /// <summary>
        /// Static, so one Shutdown call stops the housekeeping threads of every instance. It is
        /// never reset, so a manager built afterwards has its thread exit after at most one pass.
        /// </summary>
        private static readonly ManualResetEvent ms_shutdownInvoked = new ManualResetEvent(false);

        public static void Shutdown()
        {
            ms_shutdownInvoked.Set();
        }

        #endregion Static

        /// <summary>
        /// Detaches from both events first, so it runs once per instance even if both DomainUnload
        /// and ProcessExit fire. It deletes the GUID folder of each unfinished download and keeps
        /// finished entries.
        /// </summary>
        private void ClearUnncessaryCacheObjects(object sender, EventArgs e)
        {
            AppDomain.CurrentDomain.DomainUnload -= ClearUnncessaryCacheObjects;
            AppDomain.CurrentDomain.ProcessExit -= ClearUnncessaryCacheObjects;

            lock (m_lock)
            {
                if (m_itemsBeingDownloaded.Count > 0 && Log.Info())
                {
                    Log.Info("Clearing temporary downloads from cache");
                }

                foreach (var relativePath in m_itemsBeingDownloaded.Values)
                {
                    var path = GetImagePathInCache(relativePath);
                    try
                    {
                        if (File.Exists(path))
                        {
                            FileInfo info = new FileInfo(path);
                            if (info.DirectoryName != null)
                            {
                                Directory.Delete(info.DirectoryName, true);
                            }
                            else if (Log.Error())
                            {
                                Log.Error("ClearUnncessaryCacheObjects: Couldn't get directory name from fileInfo on file {0}", path);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (Log.Error())
                        {
                            Log.Error(string.Format("Failed deleting image {0}", path), ex);
                        }
                    }
                }
            }
        }
    }
}
