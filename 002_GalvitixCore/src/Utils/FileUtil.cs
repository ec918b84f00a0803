/*
 * Holds the full paths of the application's files, each built once by the static constructor from
 * a FolderUtil folder and a fixed file name. It also offers a Delete that tolerates missing and
 * locked files. Delete does nothing for a missing file and ignores most failures, so callers
 * cannot tell whether the file is gone without checking again.
 */
using System;
using System.IO;

namespace Galvitix.Core.Utils
{
    internal class FileUtil
    {
        private const string CRASH_REPRTER_EXE_NAME = "Dalmevo.CrashReporter.exe";

        private const string PREVIEW_CACHE_FILE_NAME = "Dalmevo.PreviewCache";
        private const string THUMBNAIL_CACHE_FILE_NAME = "Dalmevo.ThumbnailCache";
        private const string KEWYROD_HISTORY_FILE_NAME = "Dalmevo.KeywordHistory";
        private const string FAVORITES_FILE_NAME = "Dalmevo.Favorites";
        private const string LIGHTBOX_FILE_NAME = "Dalmevo.Lightbox";
        private const string APP_SETTINGS_FILE_NAME = "Dalmevo.AppSettings";
        private const string USER_SETTINGS_FILE_NAME = "Dalmevo.UserSettings";
        /// <summary>
        /// Keeps the {0} placeholder so callers can put a name in with string.Format: with guest it
        /// becomes Dalmevo.guest.UserSettings in the settings folder.
        /// </summary>
        private const string USER_SETTINGS_FILE_NAME_FORMAT = "Dalmevo.{0}.UserSettings";

        private const string GALVITIX_EXE_LOG_FILE_NAME = "Dalmevo.log";


        #region C'tor

        static FileUtil()
        {
            // This runs on first use of FileUtil, so FolderUtil's folder properties must be usable
            // by then.
            CrashReporterExe = Path.Combine(FolderUtil.TempFolder, CRASH_REPRTER_EXE_NAME);

            PreviewCacheFile = Path.Combine(FolderUtil.CacheFolder, PREVIEW_CACHE_FILE_NAME);
            ThumbnailCacheFile = Path.Combine(FolderUtil.CacheFolder, THUMBNAIL_CACHE_FILE_NAME);

            KeywordHistoryFile = Path.Combine(FolderUtil.SettingsFolder, KEWYROD_HISTORY_FILE_NAME);
            FavoritesFile = Path.Combine(FolderUtil.SettingsFolder, FAVORITES_FILE_NAME);
            LightboxFile = Path.Combine(FolderUtil.SettingsFolder, LIGHTBOX_FILE_NAME);
            AppSettingsFile = Path.Combine(FolderUtil.SettingsFolder, APP_SETTINGS_FILE_NAME);
            UserSettingsFile = Path.Combine(FolderUtil.SettingsFolder, USER_SETTINGS_FILE_NAME);
            UserSettingsFileFormat = Path.Combine(FolderUtil.SettingsFolder, USER_SETTINGS_FILE_NAME_FORMAT);
            GalvitixExeLogFile = Path.Combine(FolderUtil.GalvitixExeLogsFolder, GALVITIX_EXE_LOG_FILE_NAME);
        }

        #endregion

        public static string CrashReporterExe { get; private set; }
        public static string PreviewCacheFile { get; private set; }
        public static string ThumbnailCacheFile { get; private set; }
        public static string KeywordHistoryFile { get; private set; }
        public static string FavoritesFile { get; private set; }
        public static string LightboxFile { get; private set; }
        public static string AppSettingsFile { get; private set; }
        public static string UserSettingsFile { get; private set; }
        public static string UserSettingsFileFormat { get; private set; }
        public static string GalvitixExeLogFile { get; private set; }

        #region Public methods

        public static void Delete(string file)
        {
            if (File.Exists(file))
            {
                try
                {
                    // Other failures, such as an IOException, fall to the bare catch below and are
                    // ignored without a retry.
                    File.Delete(file);
                }
                catch (UnauthorizedAccessException)
                {
                    // May be locked by another process
                    System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(Path.GetFileNameWithoutExtension(file));
                    foreach (System.Diagnostics.Process process in processes)
                    {
                        foreach (System.Diagnostics.ProcessModule module in process.Modules)
                        {
                            // A process is killed only if one of its loaded modules has this exact
                            // path, compared case-insensitively. The break stops scanning that
                            // process's modules after the kill.
                            if (string.Compare(module.FileName, file, true) == 0)
                            {
                                process.Kill();
                                break;
                            }
                        }
                    }
                    // One retry after the kills; a failure here is ignored and the file may
                    // remain.
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {

                    }
                }
                catch
                {

                }
            }
        }
        
        #endregion
    }
}
