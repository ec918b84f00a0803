/*
 * Works out every folder path the application uses, once, when the class is first touched. The
 * static constructor asks .NET for the temp, My Pictures and local application data folders. When
 * a result is blank it falls back to the TEMP environment variable or a shell32 lookup, then
 * builds the per-user tree beneath the application folder. Paths derived from another path are
 * assigned after it, and only the two default folders can be changed afterwards.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace Galvitix.Core.Utils
{
    /// <summary>
    /// Handles all the Plus! Image folder structure 
    /// </summary>
    static class FolderUtil
    {
        // ReSharper disable InconsistentNaming
        private const int CSIDL_DESKTOP = 0;
        /// <summary>
        /// Shell special-folder identifiers accepted by SHGetSpecialFolderPath; the constructor
        /// uses the My Pictures and local application data ones as fallbacks.
        /// </summary>
        private const int CSIDL_FAVORITES = 6;
        private const int CSIDL_FONTS = 20;
        private const int CSIDL_PERSONAL = 5;
        private const int CSIDL_PROGRAM_FILES = 38;
        private const int CSIDL_PROGRAMS = 2;
        private const int CSIDL_STARTUP = 7;
        private const int CSIDL_WINDOWS = 36;
        private const int CSIDL_COMMON_APPDATA = 35;
        private const int CSIDL_LOCAL_APPDATA = 28;
        private const int CSIDL_MYPICTURES = 39;
        // ReSharper restore InconsistentNaming

        private const string APPLICATION_FOLDER_NAME = "Dalmevo";
        private const string UPDATES_FOLDER_NAME = "Updates";
        private const string SETTINGS_FOLDER_NAME = "Settings";
        private const string CACHE_FOLDER_NAME = "Cache";
        private const string PREVIEW_CACHE_FOLDER_NAME = "PreviewCache";
        private const string THUMBNAIL_CACHE_FOLDER_NAME = "ThumbnailCache";
        private const string DEFUALT_SAVE_TO_FOLDER_NAME = "Plus! Image";
        private const string WALLPAPERS_FOLDER_NAME = "Wallpapers";
        private const string LOGS_FOLDER_NAME = "Logs";
        /// <summary>
        /// Same text as the updates folder name, but combined under LogsFolder, so the two paths
        /// stay distinct.
        /// </summary>
        private const string UPDATE_LOGS_FOLDER_NAME = "Updates";
        /// <summary>
        /// Reusing the application folder name puts exe logs in a Logs subfolder of that same name.
        /// </summary>
        private const string GALVITIX_EXE_LOGS_FOLDER_NAME = APPLICATION_FOLDER_NAME;

        /// <summary>
        /// With fCreate true the shell creates the folder if it does not yet exist.
        /// </summary>
        [DllImport("shell32.dll")]
        static extern int SHGetSpecialFolderPath(IntPtr hwndOwner, StringBuilder lpszPath, int nFolder, bool fCreate);

        /// <summary>
        /// Any exception thrown in this constructor makes every later use of FolderUtil fail with a
        /// TypeInitializationException.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        static FolderUtil()
        {
            string tempFolder = Path.GetTempPath();
            string defaultSaveToFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            string localAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            if (StringUtil.IsWhitespaceOrNullOrBlank(tempFolder))
                tempFolder = Environment.GetEnvironmentVariable("Temp");

            if (StringUtil.IsWhitespaceOrNullOrBlank(defaultSaveToFolder))
                defaultSaveToFolder = SHGetSpecialFolderPath(CSIDL_MYPICTURES);

            if (StringUtil.IsWhitespaceOrNullOrBlank(localAppDataFolder))
                localAppDataFolder = SHGetSpecialFolderPath(CSIDL_LOCAL_APPDATA);

            string galvitixLocalAppDataFolder = Path.Combine(localAppDataFolder, APPLICATION_FOLDER_NAME);
            
            TempFolder = tempFolder;
            InstallFolder = Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            SettingsFolder = Path.Combine(galvitixLocalAppDataFolder, SETTINGS_FOLDER_NAME);
            UpdatesFolder = Path.Combine(galvitixLocalAppDataFolder, UPDATES_FOLDER_NAME);
            WallpapersFolder = Path.Combine(galvitixLocalAppDataFolder, WALLPAPERS_FOLDER_NAME);
            // The default save folder is a subfolder under My Pictures, whereas the local search
            // default is My Pictures itself.
            DefaultSaveToFolder = Path.Combine(defaultSaveToFolder, DEFUALT_SAVE_TO_FOLDER_NAME);
            DefaultLocalSearchFolder = defaultSaveToFolder;
            CacheFolder = Path.Combine(galvitixLocalAppDataFolder, CACHE_FOLDER_NAME);
            // Needs CacheFolder assigned on the previous line, since it reads that property.
            PreviewCacheFolder = Path.Combine(CacheFolder, PREVIEW_CACHE_FOLDER_NAME);
            ThumbnailCacheFolder = Path.Combine(CacheFolder, THUMBNAIL_CACHE_FOLDER_NAME);
            LogsFolder = Path.Combine(galvitixLocalAppDataFolder, LOGS_FOLDER_NAME);
            // Likewise depends on LogsFolder already being set.
            UpdateLogsFolder = Path.Combine(LogsFolder, UPDATE_LOGS_FOLDER_NAME);
            GalvitixExeLogsFolder = Path.Combine(LogsFolder, GALVITIX_EXE_LOGS_FOLDER_NAME);
        }
        

        public static string InstallFolder { get; private set; }
        public static string TempFolder { get; private set; }
        public static string SettingsFolder { get; private set; }
        public static string UpdatesFolder { get; private set; }
        public static string WallpapersFolder { get; private set; }
        /// <summary>
        /// Publicly settable, unlike the other paths, so code elsewhere can replace the computed
        /// default at runtime.
        /// </summary>
        public static string DefaultSaveToFolder { get; set; }
        public static string DefaultLocalSearchFolder { get; set; }
        public static string CacheFolder { get; private set; }
        public static string PreviewCacheFolder { get; private set; }
        public static string ThumbnailCacheFolder { get; private set; }
        public static string LogsFolder { get; private set; }
        public static string UpdateLogsFolder { get; private set; }
        public static string GalvitixExeLogsFolder { get; private set; }

        /// <summary>
        /// Wraps the native call with a 1000-character buffer and no owner window, returning
        /// whatever path text the call wrote.
        /// </summary>
        private static string SHGetSpecialFolderPath(int csidl)
        {
            var sb = new StringBuilder(1000);
            SHGetSpecialFolderPath(IntPtr.Zero, sb, csidl, true);
            return sb.ToString();
        }
    }
}
