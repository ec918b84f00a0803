/*
 * Runs a Flickr photo search through the FlickrNet client and turns each returned photo into a
 * FlickrPicture with owner link, date, license and a set of sized URLs. ms_providerType supplies
 * the per-search maximum that shapes paging. The static license table is filled once in the static
 * constructor and maps the numeric license ids Flickr reports to the names and links set on each
 * picture. The search options decide which size becomes the preview. They also decide whether
 * photos lacking an original size are dropped and the list padded.
 */
using System;
using System.Collections.Generic;
using FlickrNet;
using Galvitix.Core.Logging;
using Galvitix.Core.Pictures;
using Galvitix.Core.Search;
using Galvitix.Core.Utils;
using Size = Galvitix.Core.Pictures.Size;

namespace Galvitix.Core.Providers.Flickr
{
    [ProviderAttribute(
        Guid = "0b3f70a9-6cbd-46a9-8d1e-bcaa4224e4fa",
        Position = 2000,
        DisplayName = "Flickr",
        IsExternal = true,
        IsEmptySearchEnabled = false,
        MaxResultsPerSearch = 100,
        SearchOptionsType = typeof (FlickrSearchOptions),
        SearchOptionsControlType = typeof(Client.Controls.SearchOptions.FlickrSearchOptionsControl),
        SearchInputControlType = typeof (Client.Controls.KeywordHistorySearchTextBox),
        IconUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/Flickr.png",
        LogoUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/Flickr.png"
    )]
    internal class FlickrProvider : IProvider
    {
        private const string KEY = "YOUR_FLICKR_API_KEY";
        /// <summary>
        /// Owner profile link template; {0} receives the photo's UserId.
        /// </summary>
        private const string PEOPLE_URL = "http://www.flickr.com/people/{0}/";

        private static readonly ProviderType ms_providerType = new ProviderType(typeof(FlickrProvider));

        /// <summary>
        /// Keyed by the numeric license id each photo reports as text; Search sets a license only
        /// when the parsed id is a key here, so any other id leaves the picture without one.
        /// </summary>
        private static readonly Dictionary<int, FlickrLicense> m_licenses;

        static FlickrProvider()
        {
            m_licenses = new Dictionary<int, FlickrLicense>();
            // Id 0 has an empty URL, so its PictureLicense carries a name but no link.
            m_licenses.Add(0,new FlickrLicense(0,@"","All Rights Reserved"));
            m_licenses.Add(1,new FlickrLicense(1,@"http://creativecommons.org/licenses/by-nc-sa/2.0/","Attribution-NonCommercial-ShareAlike"));
            m_licenses.Add(2,new FlickrLicense(2,@"http://creativecommons.org/licenses/by-nc/2.0/","Attribution-NonCommercial"));
            m_licenses.Add(3,new FlickrLicense(3,@"http://creativecommons.org/licenses/by-nc-nd/2.0/","Attribution-NonCommercial-NoDerivs"));
            m_licenses.Add(4,new FlickrLicense(4,@"http://creativecommons.org/licenses/by/2.0/","Attribution"));
            m_licenses.Add(5,new FlickrLicense(5,@"http://creativecommons.org/licenses/by-sa/2.0/","Attribution-ShareAlike"));
            m_licenses.Add(6,new FlickrLicense(6,@"http://creativecommons.org/licenses/by-nd/2.0/","Attribution-NoDerivs"));
            m_licenses.Add(7,new FlickrLicense(7,@"http://www.flickr.com/commons/usage/","No known copyright restrictions"));
        }

        public static Dictionary<int, FlickrLicense> Licenses { get { return m_licenses; } }

        /// <summary>
        /// Returns null with totalResultsCount 0 when the options are not FlickrSearchOptions or
        /// the API returns null. Otherwise it returns one page of pictures, possibly padded;
        /// noResultsMeansEnd is true on every path.
        /// </summary>
        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            noResultsMeansEnd = true;
            bool isMissingImagesInOriginalSizeSearch = false;

            FlickrSearchOptions specificSearchOptions = searchOptions as FlickrSearchOptions;

            if (null == specificSearchOptions) {
                if (Log.Error())
                    Log.Error("Got wrong search options for Flickr provider");
                totalResultsCount = 0;
                return null;
            }

            // Large or original searches fetch at least 100 photos. The change goes on a clone, so
            // the caller's options keep their Count. In original mode the bigger batch leaves more
            // candidates after photos without an original are dropped.
            if(specificSearchOptions.IsLargeSizeRequired || specificSearchOptions.IsOriginalSizeRequired) {
                if(searchOptions.Count < 100) {
                    specificSearchOptions = (FlickrSearchOptions)specificSearchOptions.Clone();
                    specificSearchOptions.Count = 100;
                }
            }

            PageDetails pageDetails = specificSearchOptions.ToPageDetails(ms_providerType.MaxResultsPerSearch);

            PhotoSearchOptions photoSearchOptions = specificSearchOptions.ToPhotoSearchOptions();
            photoSearchOptions.Extras = PhotoSearchExtras.All;
            // Flickr pages start at 1 while PageNumber counts from 0 here, so PageNumber 0
            // requests page 1.
            photoSearchOptions.Page = pageDetails.PageNumber + 1;
            photoSearchOptions.PerPage = pageDetails.Count;

            FlickrNet.Flickr flickr = new FlickrNet.Flickr(KEY);
            Photos photos = flickr.PhotosSearch(photoSearchOptions);
            if (null == photos)	{
                if (Log.Error())
                    Log.Error("Got null results in flickr provider");
                totalResultsCount = 0;
                return null;
            }

            List<Picture> pics = new List<Picture>();

            for (int index = 0; index < photos.PhotoCollection.Length; ++index) {
                // Skip drops leading entries of the fetched page that fall before the requested
                // start; e.g. Skip 3 discards indices 0 to 2.
                if (index < pageDetails.Skip) {
                    continue;
                }

                Photo f = photos.PhotoCollection[index];
                if (null != f) {
                    Picture p = new FlickrPicture(f.PhotoId, f.WebUrl, f.Title, string.Format(PEOPLE_URL, f.UserId), f.OwnerName);
                    p.Sizes.Add(Size.Thumbnail, f.ThumbnailUrl);
                    p.Sizes.Add(Size.Small, f.SmallUrl);
                    // Any exception while reading DateTaken leaves the picture's date unset
                    // instead of failing the search.
                    try { p.DateTaken = f.DateTaken; }
                    catch(Exception) { }
                    int licenseRaw;
                    if (int.TryParse(f.License, out licenseRaw) && Licenses.ContainsKey(licenseRaw))
                        p.License = new PictureLicense(Licenses[licenseRaw].Name, Licenses[licenseRaw].Url);

                    try
                    {
                        // If DoesMediumExist throws, the catch still adds MediumUrl when it is
                        // non-blank.
                        if (f.DoesMediumExist)
                        {
                            p.Sizes.Add(Size.Medium, f.MediumUrl);
                        }

                    }
                    catch (Exception) {if (!StringUtil.IsWhitespaceOrNullOrBlank(f.MediumUrl)) p.Sizes.Add(Size.Medium, f.MediumUrl);}
                    if (!StringUtil.IsWhitespaceOrNullOrBlank(f.LargeUrl))
                    {
                        p.Sizes.Add(Size.Large, f.LargeUrl);
                    }
                    try //validate that those properties aren't null
                    {
                        // Dimensions of 0 pass the > -1 test; a null format or a negative
                        // dimension counts as no original.
                        if (f.OriginalFormat != null && f.OriginalHeight > -1 && f.OriginalWidth > -1)
                        {
                            p.Sizes.Add(Size.Original, f.OriginalUrl, f.OriginalWidth, f.OriginalHeight);
                        }
                        else if (specificSearchOptions.IsOriginalSizeRequired)
                        {
                            // In original mode a photo without a usable original is left out of
                            // pics, and the flag enables padding below.
                            isMissingImagesInOriginalSizeSearch = true;
                            continue;
                        }
                    }
                    catch (Exception) {
                        // An exception while reading the original fields is treated the same as a
                        // missing original.
                        if (specificSearchOptions.IsOriginalSizeRequired)
                        {
                            isMissingImagesInOriginalSizeSearch = true;
                            continue;
                        }
                    }

                    // Preview priority is Original, then Large, then Small.
                    if (specificSearchOptions.IsOriginalSizeRequired)
                        p.PreviewSize = Size.Original;
                    else if (specificSearchOptions.IsLargeSizeRequired)
                        p.PreviewSize = Size.Large;
                    else
                        p.PreviewSize = Size.Small;

                    pics.Add(p);
                }
            }

            // When original mode dropped photos, the same last Picture object is appended until
            // the list reaches Count; e.g. Count 100 with 60 kept adds it 40 more times. An empty
            // list is returned unpadded.
            if(isMissingImagesInOriginalSizeSearch && pics.Count < specificSearchOptions.Count && pics.Count > 0) {
                Picture lastPicture = pics[pics.Count - 1];
                int count = specificSearchOptions.Count - pics.Count;
                for(int i = 0; i < count; i++) {
                    pics.Add(lastPicture);
                }
            }

            // TotalPhotos counts Flickr's whole result set, not the pictures kept or padded here.
            totalResultsCount = (int)photos.TotalPhotos;

            return pics;
        }

    }
}
