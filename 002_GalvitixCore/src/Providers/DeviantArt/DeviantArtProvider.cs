using System.Collections.Generic;
using Galvitix.Core.Client;
using Galvitix.Core.Client.Controls.SearchOptions;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.DeviantArt.Impl;
using Galvitix.Core.Settings;
using System;
using Galvitix.Core.Client.Controls;

namespace Galvitix.Core.Providers.DeviantArt
{
    [Provider(
        Guid = "8742fcbe-86e1-4853-9f9e-acee14e90fbb",
        Position = 6000,
        DisplayName = "deviantART",
        IsExternal = true,
        IsEmptySearchEnabled = false,

        MaxResultsPerSearch = 60,

        SearchOptionsType = typeof(DeviantArtSearchOptions),
        SearchOptionsControlType = typeof(DeviantArtSearchOptionsControl),
        SearchInputControlType = typeof(KeywordHistorySearchTextBox),

        IconUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/DeviantArt.png",
        LogoUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/DeviantArt.png")]
    class DeviantArtProvider : IProvider
    {
        /// <summary>
        /// Built once from this class's type; its DisplayName appears in the log message, and every
        /// Picture built here is tagged with it.
        /// </summary>
        private static readonly ProviderType ms_providerType = new ProviderType(typeof(DeviantArtProvider));

        private static readonly List<DeviantArtCategory> m_categoreis = new List<DeviantArtCategory>();

        public static List<DeviantArtCategory> Categories
        {
            get
            {
                // An empty list triggers a full walk of the category tree, so reading Categories
                // before Initialize still returns data.
                if (m_categoreis.Count == 0)
                {
                    InitializeCategories();
                }

                return m_categoreis;
            }
        }

        public static void Initialize()
        {
            InitializeCategories();
        }

        /// <summary>
        /// Appends to the static list without clearing it first; Categories only calls it while the
        /// list is empty.
        /// </summary>
        private static void InitializeCategories()
        {
            foreach (var category in DeviantArtCategories.Categories)
            {
                AddToCategories(category);
            }
        }

        /// <summary>
        /// Flattens the tree depth first, adding each category before its children: a root A with
        /// children B (which holds C) and D yields A, B, C, D.
        /// </summary>
        private static void AddToCategories(DeviantArtRelativeCategory deviantArtCategory)
        {
            var category = new DeviantArtCategory();
            category.Name = deviantArtCategory.Name;
            category.FullName = deviantArtCategory.FullName;
            category.FullPath = deviantArtCategory.FullPath;

            m_categoreis.Add(category);

            foreach (DeviantArtRelativeCategory childCategory in deviantArtCategory.ChildCategories)
            {
                AddToCategories(childCategory);
            }
        }

        #region IProvider Members

        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            noResultsMeansEnd = true;
            DeviantArtSearchOptions options = searchOptions as DeviantArtSearchOptions;
            // Options of any other provider type cast to null; the error is logged and null is
            // returned with a total of 0.
            if (options == null)
            {
                if (Log.Error())
                {
                    Log.Error("Got wrong search options for {0}", ms_providerType.DisplayName);
                }

                totalResultsCount = 0;
                return null;
            }

            var feedSearchOptions = options.ToDeviantArtFeedSearchOptions();

            var feedSearch = new DeviantArtFeed();
            var feed = feedSearch.Search(feedSearchOptions);

            var pictures = new List<Picture>();
            foreach (var deviantArtImage in feed)
            {
                // Entries with no sizes or no thumbnail URL cannot be shown, and adult entries are
                // dropped when non-adult results were asked for.
                if (deviantArtImage == null) continue;
                if (deviantArtImage.Sizes.Count == 0) continue;
                if (deviantArtImage.Thumbnail == null) continue;
                if (deviantArtImage.Thumbnail.Url == null) continue;
                if (options.Rating == DeviantArtRating.NonAdult && deviantArtImage.Rating == DeviantArtRating.Adult)
                    continue;

                var picture = new Picture(deviantArtImage.Link, deviantArtImage.Title, ms_providerType);
                picture.Owner.UserName = deviantArtImage.Author;
                picture.Owner.Url = deviantArtImage.AuthorUrl;
                picture.License.Url = deviantArtImage.License.Url;
                picture.License.Name = deviantArtImage.License.Name;
                picture.Copyright.Url = deviantArtImage.Copyright.Url;
                picture.Copyright.Text = deviantArtImage.Copyright.Text;
                picture.DatePublished = deviantArtImage.PublishDate;

                picture.Thumbnail = new Thumbnail(deviantArtImage.Thumbnail.Url, deviantArtImage.Thumbnail.Width, deviantArtImage.Thumbnail.Height);

                // An entry whose only size is the thumbnail itself is skipped, even though its
                // Picture was already filled in.
                if (deviantArtImage.Sizes.Count == 1 && deviantArtImage.Sizes[0].Url == deviantArtImage.Thumbnail.Url)
                {
                    continue;
                }

                foreach (var deviantArtSize in deviantArtImage.Sizes)
                {
                    Size size;
                    // Small maps to Small; Original and every other feed size map to Original.
                    switch (deviantArtSize.Size)
                    {
                        case DeviantArtSize.Small:
                            size = Size.Small;
                            break;
                        case DeviantArtSize.Original:
                            size = Size.Original;
                            break;
                        default:
                            size = Size.Original;
                            break;
                    }

                    picture.Sizes.Add(size, deviantArtSize.Url, deviantArtSize.Width, deviantArtSize.Height);
                }

                // The preview uses the small size when the feed supplied one, otherwise the
                // original.
                picture.PreviewSize = picture.Sizes[Size.Small] != null ? Size.Small : Size.Original;
                pictures.Add(picture);
            }

            // The total is reported as -1 rather than as the number of pictures kept.
            totalResultsCount = -1;
            return pictures;
        }

        #endregion
    }
}
