/*
 * Search options for local pictures: optional bounds on pixel size, file size and modification
 * date, plus the folder to search and whether subfolders are included. The constructor leaves
 * every bound null and starts from FolderUtil's default folder with subfolders on. Clone copies
 * all of these along with the base Count, Query and StartIndex. CopyIndependentOptions carries
 * over only the folder.
 */
using System;
using System.Linq;
using Galvitix.Core.Utils;
using System.IO;

namespace Galvitix.Core.Providers.Local
{
    public class LocalSearchOptions : ProviderSearchOptions
    {
        public LocalSearchOptions()
        {
            MinWidth = null;
            MaxWidth = null;
            MinHeight = null;
            MaxHeight = null;
            MinFileSize = null;
            MaxFileSize = null;
            MinModifyDate = null;
            MaxModifyDate = null;
            Folder = FolderUtil.DefaultLocalSearchFolder;
            SearchSubfolders = true;
        }

        public int? MinWidth { get; set; }
        public int? MaxWidth { get; set; }

        public int? MinHeight { get; set; }
        public int? MaxHeight { get; set; }

        public int? MinFileSize { get; set; }
        public int? MaxFileSize { get; set; }

        public DateTime? MinModifyDate { get; set; }
        public DateTime? MaxModifyDate { get; set; }

        public string Folder { get; set; }
        public bool SearchSubfolders { get; set; }

        /// <summary>
        /// Every copied member is a string, bool or nullable value, so the clone shares no mutable
        /// state with this instance.
        /// </summary>
        public override ProviderSearchOptions Clone()
        {
            return new LocalSearchOptions
            {
                Count = this.Count,
                Query = this.Query,
                StartIndex = this.StartIndex,

                Folder = this.Folder,
                SearchSubfolders = this.SearchSubfolders,
                MinWidth = this.MinWidth,
                MaxWidth = this.MaxWidth,
                MinHeight = this.MinHeight,
                MaxHeight = this.MaxHeight,
                MinFileSize = this.MinFileSize,
                MaxFileSize = this.MaxFileSize,
                MinModifyDate = this.MinModifyDate,
                MaxModifyDate = this.MaxModifyDate,
            };
        }

        /// <summary>
        /// When the target is another kind of options object, returns the base result without
        /// copying the folder.
        /// </summary>
        public override ProviderSearchOptions CopyIndependentOptions(ProviderSearchOptions copyToSearchOptions)
        {
            copyToSearchOptions = base.CopyIndependentOptions(copyToSearchOptions);

            LocalSearchOptions dso = copyToSearchOptions as LocalSearchOptions;
            if (dso == null)
            {
                return copyToSearchOptions;
            }

            dso.Folder = this.Folder;

            return dso;
        }

        /// <summary>
        /// True when all eight bounds are null. Folder, SearchSubfolders and Query do not affect
        /// it.
        /// </summary>
        public override bool IsDefaultOptions
        {
            get
            {
                return (MinWidth == null &&
                    MaxWidth == null &&
                    MinHeight == null &&
                    MaxHeight == null &&
                    MinFileSize == null &&
                    MaxFileSize == null &&
                    MinModifyDate == null &&
                    MaxModifyDate == null);
            }
        }

        /// <summary>
        /// Uses the last folder name, e.g. "Holiday" for C:\Pictures\Holiday. If the path throws,
        /// the fallback is "Local Pictures".
        /// </summary>
        public override string QueryTagName
        {
            get
            {
                try
                {
                    return Path.GetFileNameWithoutExtension(Folder);
                }
                catch (Exception)
                {
                    return "Local Pictures";
                }
            }
        }

        /// <summary>
        /// A blank or null Query shows as "All Pictures".
        /// </summary>
        public override string QueryForDisplay
        {
            get
            {
                if (!StringUtil.IsWhitespaceOrNullOrBlank(Query))
                {
                    return Query;
                }

                return "All Pictures";
            }
        }
    }
}
