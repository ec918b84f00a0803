using System.Collections.Generic;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers.SmugMug.Impl;

namespace Galvitix.Core.Providers.SmugMug
{
    [Provider(Guid = "847f7d82-57e3-44ad-97da-462e818d53e9", Position = 05000, DisplayName = "SmugMug", IsExternal = true, IsEmptySearchEnabled = false, MaxResultsPerSearch = 50, SearchOptionsType = typeof(ProviderSearchOptions), SearchInputControlType = typeof(Client.Controls.KeywordHistorySearchTextBox), IconUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/SmugMug.png", LogoUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/SmugMug.png")]
    internal class SmugMugProvider : IProvider
    {
        /// <summary>
        /// Provider identity attached to every Picture built here.
        /// </summary>
        private readonly ProviderType ms_providerType = new ProviderType(typeof (SmugMugProvider));
        
        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            noResultsMeansEnd = true;

            SmugMugFeedSearchOptions options = new SmugMugFeedSearchOptions(searchOptions.Query);
            options.Count = searchOptions.Count;
            // The feed is given the start index plus one, so a start index of 0 is passed as 1.
            options.StartIndex = searchOptions.StartIndex + 1;

            SmugMugFeed flickrFeed = new SmugMugFeed();

            IList<SmugMugImage> searchResults = flickrFeed.Search(options);
            List<Picture> result = new List<Picture>();

            foreach (SmugMugImage smugMugImage in searchResults)
            {
                // The search may return null entries
                if (smugMugImage != null)
                {
                    // Line breaks in titles are flattened to spaces so a title stays on a single
                    // line; an item without a title gets an empty one.
                    string title = (smugMugImage.Title ?? string.Empty).Replace("\r\n", " ").Replace("\n", " ").Replace("\r\r", " ");
                    Picture picture = new Picture(smugMugImage.Link, title, ms_providerType);
                    picture.Owner.Url = smugMugImage.AuthorUrl;
                    picture.Owner.UserName = smugMugImage.Author;
                    picture.Copyright.Url = smugMugImage.Copyright.Url;
                    picture.Copyright.Text = smugMugImage.Copyright.Text;
                    picture.DatePublished = smugMugImage.PublishDate;
                    // The thumbnail's file size may be replaced later by the Thumb entry's size in
                    // the loop below.
                    picture.Thumbnail = new Thumbnail(smugMugImage.Thumbnail.Url, smugMugImage.Thumbnail.Width, smugMugImage.Thumbnail.Height, smugMugImage.Thumbnail.SizeKb);

                    // Only the size kinds are gathered here, for the Contains checks that follow.
                    List<SmugMugSize> photoSizes = new List<SmugMugSize>();
                    
                    foreach (SmugMugImageSize imageSize in smugMugImage.Sizes)
                    {
                        photoSizes.Add(imageSize.Size);
                    }            
                    
                    // Take the preview size

                    if (photoSizes.Contains(SmugMugSize.Small))
                    {
                        // The preview prefers Small, then Medium, then any large variant checked
                        // from X3Large down, all shown as Large, then Original, and otherwise
                        // Thumbnail; sizes {Thumb, XLarge, Original} give a Large preview.
                        picture.PreviewSize = Size.Small;
                    }
                    else if (photoSizes.Contains(SmugMugSize.Medium))
                    {
                        picture.PreviewSize = Size.Medium;
                    }
                    else if (photoSizes.Contains(SmugMugSize.X3Large))
                    {
                        picture.PreviewSize = Size.Large;
                    }
                    else if (photoSizes.Contains(SmugMugSize.X2Large))
                    {
                        picture.PreviewSize = Size.Large;
                    }
                    else if (photoSizes.Contains(SmugMugSize.XLarge))
                    {
                        picture.PreviewSize = Size.Large;
                    }
                    else if (photoSizes.Contains(SmugMugSize.Large))
                    {
                        picture.PreviewSize = Size.Large;
                    }
                    else if (photoSizes.Contains(SmugMugSize.Original))
                    {
                        picture.PreviewSize = Size.Original;
                    }
                    else
                    {
                        picture.PreviewSize = Size.Thumbnail;
                    }

                    // Picks the biggest large variant present, checked from X3Large down. When
                    // none is present it stays Large, which then matches no entry. With Large,
                    // XLarge and X2Large present it becomes X2Large.
                    SmugMugSize bestAvailableLargeSize = SmugMugSize.Large;
                    
                    if (photoSizes.Contains(SmugMugSize.X3Large))
                    {
                        bestAvailableLargeSize = SmugMugSize.X3Large;
                    }
                    else if (photoSizes.Contains(SmugMugSize.X2Large))
                    {
                        bestAvailableLargeSize = SmugMugSize.X2Large;
                    }
                    else if (photoSizes.Contains(SmugMugSize.XLarge))
                    {
                        bestAvailableLargeSize = SmugMugSize.XLarge;
                    }
                    else if (photoSizes.Contains(SmugMugSize.Large))
                    {
                        bestAvailableLargeSize = SmugMugSize.Large;
                    }

                    foreach (SmugMugImageSize imageSize in smugMugImage.Sizes)
                    {
                        // A size kind with no case below keeps this default and is stored as
                        // Medium.
                        Size size = Size.Medium;

                        switch (imageSize.Size)
                        {
                            case SmugMugSize.Thumb:
                                // Already stored in picture.Thumbnail
                                picture.Thumbnail.FileSizeKb = imageSize.SizeKb;
                                // continue here moves on to the next size, so nothing is added to
                                // Sizes for Thumb.
                                continue;
                            case SmugMugSize.Small:
                                size = Size.Small;
                                break;
                            case SmugMugSize.Medium:
                                size = Size.Medium;
                                break;
                            case SmugMugSize.Large:
                                // Only the variant chosen as bestAvailableLargeSize is stored, so
                                // with Large and X2Large present the Large entry is skipped and
                                // X2Large is added as Size.Large.
                                if (bestAvailableLargeSize != SmugMugSize.Large)
                                {
                                    continue;
                                }
                                size = Size.Large;
                                break;
                            case SmugMugSize.XLarge:
                                if (bestAvailableLargeSize != SmugMugSize.XLarge)
                                {
                                    continue;
                                }
                                size = Size.Large;
                                break;
                            case SmugMugSize.X2Large:
                                if (bestAvailableLargeSize != SmugMugSize.X2Large)
                                {
                                    continue;
                                }
                                size = Size.Large;
                                break;
                            case SmugMugSize.X3Large:
                                if (bestAvailableLargeSize != SmugMugSize.X3Large)
                                {
                                    continue;
                                }
                                size = Size.Large;
                                break;
                            case SmugMugSize.Original:
                                size = Size.Original;
                                break;
                            case SmugMugSize.Tiny:
                                // Too small to be used
                                continue;
                        }

                        // Small, Medium and Original map one to one, and every large variant is
                        // stored under Size.Large.
                        picture.Sizes.Add(size, imageSize.Url, imageSize.Width, imageSize.Height, imageSize.SizeKb);
                    }

                    result.Add(picture);
                }
            }

            // -1 is reported for the total rather than a count from the feed.
            totalResultsCount = -1;

            return result;
        }
    }
}
