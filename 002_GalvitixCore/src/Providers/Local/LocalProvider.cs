/*
 * Finds image files in a local folder for the provider framework and returns them as LocalPicture
 * objects. Search checks the options and the folder, then gathers files through GetFiles, which
 * uses GetFolders to walk subfolders when asked. It applies the optional size, date and dimension
 * filters and then skips the first StartIndex matches. A query containing '|' is split into
 * alternatives; any other query becomes one wildcard pattern per supported image type, unless it
 * already names an extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Pictures;
using Galvitix.Core.Utils;
using System.Windows.Threading;
using Galvitix.Core.Logging;
using System.Drawing;
using Galvitix.Core.Client.Controls.SearchOptions;

namespace Galvitix.Core.Providers.Local
{
    [Provider(
        Guid = "876bae65-7487-4f43-8ce6-8f6abd5fc87d",
        Position = 400,
        DisplayName = "Local Pictures",
        IsExternal = false,
        IsQueryGlobal = false,
        QuerySuggestionEnabled = false,
        IsEmptySearchEnabled = true,
        SearchOptionsType = typeof(LocalSearchOptions),
        SearchOptionsControlType = typeof(LocalSearchOptionsControl),
        SearchInputControlType = typeof(SearchTextBox),
        IconUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/Local.png",
        LogoUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/Local.png",
        OneSearchOnly = true,
        IsKeywordHistoryEnabled = false)]
    class LocalProvider : IProvider
    {
        /// <summary>
        /// Extension patterns appended to the query when it has no extension of its own; GetFiles
        /// searches each folder with them in this order.
        /// </summary>
        private static readonly string[] SUPPORTED_FILE_TYPES = { "*.jpg", "*.png", "*.jpeg", "*.gif", "*.bmp" };

        #region IProvider Members

        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            noResultsMeansEnd = true;
            LocalSearchOptions options = searchOptions as LocalSearchOptions;
            // Options of another provider type cast to null; the error is logged and null is
            // returned with a total of 0.
            if (options == null)
            {
                if (Log.Error())
                {
                    Log.Error("Got wrong search options for Local provider");
                }

                totalResultsCount = 0;
                return null;
            }

            string folder = options.Folder;
            // A folder that does not exist yields null rather than an empty list, with a total of
            // 0.
            if (!Directory.Exists(folder))
            {
                totalResultsCount = 0;
                return null;
            }

            var pictures = new List<Picture>();

            string folder2 = options.Folder;
            string quer = options.Query;
            bool subFolders = options.SearchSubfolders;

            List<FileInfo> filesInfo;

            // "cat | dog" becomes "cat|dog" and splits into "cat" and "dog"; blank parts are
            // ignored, and each part searches only the top folder, whatever SearchSubfolders says.
            if (quer != null && quer.Contains("|"))
            {
                filesInfo = new List<FileInfo>();

                quer = quer.Replace(" | ", "|");

                foreach (string part in quer.Split(new char[]{'|'}))
                {
                    if(!StringUtil.IsWhitespaceOrNullOrBlank(part))
                        filesInfo.AddRange(GetFiles(folder2, part, false));
                }
            }
            else
            {
                filesInfo = GetFiles(folder2, quer, subFolders);
            }

            foreach (var fileInfo in filesInfo)
            {
                // Length is cast to int before the division, so this gives whole kilobytes rounded
                // down: 1536 bytes gives 1.
                var size = (int) fileInfo.Length/1024;
                int width = 0;
                int height = 0;

                // Default options skip all filtering, so every file found is kept.
                if (!options.IsDefaultOptions)
                {
                    //Filtering

                    if (options.MaxFileSize != null && size > options.MaxFileSize)
                        continue;

                    // Each bound is inclusive: a file exactly at a limit is kept, since only
                    // values strictly beyond it are skipped.
                    if (options.MinFileSize != null && size < options.MinFileSize)
                        continue;

                    if (options.MaxModifyDate != null && fileInfo.LastWriteTime > options.MaxModifyDate)
                        continue;

                    if (options.MinModifyDate != null && fileInfo.LastWriteTime < options.MinModifyDate)
                        continue;

                    // The image is opened only when some dimension bound is set; otherwise width
                    // and height stay 0 and are stored as 0 in the Original size.
                    if (options.MaxWidth != null || options.MaxHeight != null || options.MinWidth != null || options.MinHeight != null)
                    {
                        using (var i = System.Drawing.Image.FromFile(fileInfo.FullName))
                        {
                            width = (int)i.PhysicalDimension.Width;
                            height = (int)i.PhysicalDimension.Height;
                        }

                        if (options.MaxWidth != null && width > options.MaxWidth)
                            continue;

                        if (options.MaxHeight != null && height > options.MaxHeight)
                            continue;

                        if (options.MinWidth != null && width < options.MinWidth)
                            continue;

                        if (options.MinHeight != null && height < options.MinHeight)
                            continue;
                    }
                }

                // Each kept file gets one Original size holding its path, dimensions, size in
                // kilobytes and file name; its last write time serves as the date taken.
                var picture = new LocalPicture(fileInfo.FullName, fileInfo.Name.FileNameToTitle());

                picture.Sizes.Add(Pictures.Size.Original, fileInfo.FullName, width, height, size, fileInfo.Name);
                picture.DateTaken = fileInfo.LastWriteTime;

                pictures.Add(picture);
            }

            // The total counts every match that passed the filters, before paging.
            totalResultsCount = pictures.Count;

            // With 10 matches, StartIndex 9 returns the last picture, while StartIndex 10 gives 11
            // > 10 and returns null.
            if (searchOptions.StartIndex + 1 > totalResultsCount) return null;

            return pictures.Skip(options.StartIndex).ToList();
        }

        private static List<FileInfo> GetFiles(string folder, string searchPattern, bool searchSubFolders)
        {
            List<DirectoryInfo> directories;
            if (searchSubFolders)
            {
                directories = GetFolders(new DirectoryInfo(folder));
            }
            else
            {
                directories = new List<DirectoryInfo>();
                directories.Add(new DirectoryInfo(folder));
            }

            List<FileInfo> result = new List<FileInfo>();

            // A trailing ".*" is removed, so "cat.*" becomes "cat" and is then searched across all
            // supported types.
            if (searchPattern != null && searchPattern.EndsWith(".*"))
                searchPattern = searchPattern.Remove(searchPattern.Length - 2, 2);

            // A pattern that still contains a dot is treated as a full file pattern and used
            // unchanged, so it is not limited to the supported types.
            if (searchPattern != null && searchPattern.Contains('.') && ! searchPattern.EndsWith(".*"))
            {
                foreach (var directory in directories)
                {
                    result.AddRange(directory.GetFiles(searchPattern, SearchOption.TopDirectoryOnly));
                }
            }
            else
            {
                string[] searchPatterns = new string[SUPPORTED_FILE_TYPES.Length];
                for (int typeIndex = 0; typeIndex < searchPatterns.Length; typeIndex++)
                {
                    // The query is wrapped in wildcards for each type: "cat" gives "*cat*.jpg",
                    // "*cat*.png" and so on.
                    searchPatterns[typeIndex] = "*" + searchPattern + SUPPORTED_FILE_TYPES[typeIndex];
                }

                foreach (var directory in directories)
                {
                    foreach (string sp in searchPatterns)
                    {
                        result.AddRange(directory.GetFiles(sp, SearchOption.TopDirectoryOnly));
                    }
                }
            }
            // Files from all folders and patterns are merged and sorted by full path.
            return result.OrderBy(f => f.FullName).ToList();
        }

        /// <summary>
        /// This walks the tree depth first and returns each folder after its subfolders. Hidden and
        /// System subfolders are skipped along with everything under them. If a folder cannot be
        /// listed, the error is logged and that folder is left out, as its files cannot be listed either.
        /// </summary>
        private static List<DirectoryInfo> GetFolders(DirectoryInfo directory)
        {
            var directories = new List<DirectoryInfo>();
            try
            {
                // OR-ing a flag into the attributes changes them only if the flag is absent, so
                // the test passes subfolders that have neither Hidden nor System set.
                foreach (DirectoryInfo subDirectory in directory.GetDirectories("*", SearchOption.TopDirectoryOnly))
                {
                    // Do not search for pictures in hidden directories
                    if ((subDirectory.Attributes | FileAttributes.Hidden) != subDirectory.Attributes &&
                        (subDirectory.Attributes | FileAttributes.System) != subDirectory.Attributes)
                    {
                        directories.AddRange(GetFolders(subDirectory));
                    }
                }
            }
            catch (Exception e)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to get folders tree", e);
                }

                // Subfolders collected before the failure are still returned.
                return directories;
            }

            directories.Add(directory);

            return directories;
        }

        #endregion
    }
}
