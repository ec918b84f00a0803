using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FlickrNet;
using Galvitix.Core.Providers;
using Galvitix.Core.Providers.Crestock;
using Galvitix.Core.Providers.Crestock.Impl;
using Galvitix.Core.Providers.DeviantArt;
using Galvitix.Core.Providers.DeviantArt.Impl;
using Galvitix.Core.Providers.Dreamstime;
using Galvitix.Core.Providers.Dreamstime.Impl;
using Galvitix.Core.Providers.Flickr;
using Galvitix.Core.Providers.Fotolia;
using Galvitix.Core.Providers.Fotolia.Impl;
using Galvitix.Core.Providers.Google;
using Galvitix.Core.Providers.Google.Impl;
using Galvitix.Core.Providers.ImageShack.Impl;
using Galvitix.Core.Providers.LiveSearch.Impl;
using Galvitix.Core.Providers.OneTwoThreeRf;
using Galvitix.Core.Providers.OneTwoThreeRf.Impl;
using Galvitix.Core.Providers.Photobucket.Impl;
using Galvitix.Core.Providers.Photobucket.Impl.Results;
using Galvitix.Core.Providers.SmugMug.Impl;
using Galvitix.Core.Providers.Yahoo;
using Galvitix.Core.Providers.Yahoo.Impl;
using Galvitix.Core.Web;
using Galvitix.Core.Web.WebService.ProvidersInfo;
using Google.GData.Photos;
using StandIn;
using Xunit;

namespace Galvitix.Tests
{
    /// <summary>
    /// Each picture site through its client code, called as its provider calls it (the providers
    /// themselves read their [Provider] attribute, which can't load under Mono), against the
    /// stand-in: a page of the pictures that match, the server's total, the next page, and no
    /// match.
    /// </summary>
    [Collection("stand-in")]
    public class SiteTests
    {
        /// <summary>
        /// The query whose result each test expects to be empty, or null for Yahoo.
        /// </summary>
        private const string NO_MATCH = "nonexistentword";
        private readonly StandInFixture m_standIn;
        /// <summary>
        /// The expected matches in the catalogue's own order; pages are checked as slices of this
        /// list, so a site's results must keep that order (Fotolia's are compared sorted instead).
        /// </summary>
        private readonly List<CataloguePicture> m_flowers;

        public SiteTests(StandInFixture standIn)
        {
            m_standIn = standIn;
            m_flowers = standIn.Server.Catalogue.Search("flower");
        }

        /// <summary>
        /// The catalogue's titles of the matching pictures from the offset on
        /// </summary>
        private string[] Titles(int offset, int count)
        {
            // Skip and Take never throw past the end, so a slice can be shorter than count: with
            // 15 matches, Titles(10, 10) gives 5 titles, which is what a short second page must
            // equal.
            return m_flowers.Skip(offset).Take(count).Select(picture => picture.Title).ToArray();
        }

        private string Url(string host, int index, System.Drawing.Size size)
        {
            // Indexes the list directly, so index must be below the number of matches or this
            // throws.
            return Catalogue.ImageUrl(host, m_flowers[index], size);
        }

        /// <summary>
        /// Searches as on a machine set to Thai, whose day names and calendar years differ from
        /// the sites' dates.
        /// </summary>
        private static T InThai<T>(System.Func<T> search)
        {
            // The previous culture is restored in finally, so a search that throws still leaves
            // later code on this thread running under the original culture.
            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                return search();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GoogleReadsItsPagesWithTheRegexesTheWebServiceHandsOut()
        {
            // The regexes are static on GoogleImages, so they must be set before the first search
            // and stay set for any later use in the same process.
            WebServiceGetProvidersInfoResponse info = new GetProvidersInfo().GetProvidersInfoNow();
            GoogleImages.ImageRegex = info.GoogleImageRegex;
            GoogleImages.TotalResultsRegex = info.GoogleTotalResultsRegex;
            GoogleImages.LastResultRegex = info.GoogleLastResultRegex;
            GoogleImagesSearchResult Search(string query, int start) =>
                new GoogleImages().Search(new GoogleSearchOptions { Query = query, StartIndex = start, Count = 10 }.ToGoogleImagesSearchOptions());

            GoogleImagesSearchResult first = Search("flower", 0);
            // The second page starts at GoogleSite.PAGE_SIZE although Count is 10, and the first
            // page is expected to hold PAGE_SIZE titles, so one page here is a site page of
            // PAGE_SIZE items.
            GoogleImagesSearchResult second = Search("flower", GoogleSite.PAGE_SIZE);

            Assert.Equal(Titles(0, GoogleSite.PAGE_SIZE), first.Images.Select(image => image.Title));
            Assert.Equal(Url("images.google.com", 0, m_flowers[0].Original), first.Images[0].Url);
            Assert.Equal(m_flowers[0].Fit(150).Width, first.Images[0].ThumbnailWidth);
            Assert.Equal(m_flowers.Count, first.TotalResults);
            Assert.Equal(Titles(GoogleSite.PAGE_SIZE, 10), second.Images.Select(image => image.Title));
            Assert.Empty(Search(NO_MATCH, 0).Images);
        }

        [Fact]
        public void CrestockReadsItsPagesWithTheRegexesTheWebServiceHandsOut()
        {
            WebServiceGetProvidersInfoResponse info = new GetProvidersInfo().GetProvidersInfoNow();
            CrestockApi.ImageRegex = info.CrestockImageRegex;
            CrestockApi.TotalResultsRegex = info.CrestockTotalResultsRegex;
            // Crestock pages count from 1: page 2 with ten per page must equal the matches from
            // offset 10.
            CrestockSearchResults Search(string query, int page)
            {
                CrestockApiSearchOptions options = new CrestockSearchOptions { Query = query }.ToCrestockApiSearchOptions();
                options.Page = page;
                options.PerPage = 10;
                return new CrestockApi("affiliate").Search(options);
            }

            CrestockSearchResults first = Search("flower", 1);

            Assert.Equal(Titles(0, 10), first.Images.Select(image => image.Title));
            // The small image is expected at the picture's size fitted within 400 pixels.
            Assert.Equal(Url("www.crestock.com", 0, m_flowers[0].Fit(400)), first.Images[0].SmallUrl);
            Assert.Equal(m_flowers.Count, first.TotalResults);
            Assert.Equal(Titles(10, 10), Search("flower", 2).Images.Select(image => image.Title));
            Assert.Empty(Search(NO_MATCH, 1).Images);
        }

        [Fact]
        public void DeviantArtReadsItsFeed()
        {
            // No count is passed, and the first call is expected to give 60 titles; the second
            // call starts at 20 and is expected to equal Titles(20, 60), so the start is an item
            // offset, not a page number.
            IList<DeviantArtImage> Search(string query, int start) =>
                new DeviantArtFeed().Search(new DeviantArtSearchOptions { Query = query, StartIndex = start }.ToDeviantArtFeedSearchOptions());

            IList<DeviantArtImage> first = InThai(() => Search("flower", 0));

            Assert.Equal(Titles(0, 60), first.Select(image => image.Title));
            Assert.Equal(m_flowers[0].Owner, first[0].Author);
            // Among the listed sizes one must be the full original, at its URL and full width.
            Assert.Contains(first[0].Sizes, size => size.Url == Url("backend.deviantart.com", 0, m_flowers[0].Original) && size.Width == m_flowers[0].Width);
            Assert.Equal(Titles(20, 60), Search("flower", 20).Select(image => image.Title));
            Assert.Empty(Search(NO_MATCH, 0));
        }

        [Fact]
        public void SmugMugReadsItsFeedFromAOneBasedStart()
        {
            // The feed's start is one-based, so the zero-based offset is raised by one:
            // Search("flower", 10) sends 11 and must equal Titles(10, 10).
            IList<SmugMugImage> Search(string query, int start) =>
                new SmugMugFeed().Search(new SmugMugFeedSearchOptions(query) { Count = 10, StartIndex = start + 1 });

            IList<SmugMugImage> first = InThai(() => Search("flower", 0));

            Assert.Equal(Titles(0, 10), first.Select(image => image.Title));
            Assert.Equal(m_flowers[0].Owner, first[0].Author);
            Assert.Equal(Titles(10, 10), Search("flower", 10).Select(image => image.Title));
            Assert.Empty(Search(NO_MATCH, 0));
        }

        [Fact]
        public void DreamstimeReadsItsPages()
        {
            DreamstimeSearchResults Search(string query, int page)
            {
                DreamstimeApiSearchOptions options = new DreamstimeSearchOptions { Query = query }.ToDreamstimeApiSearchOptions();
                // Fixed credentials; no check here depends on their values.
                options.UserName = "user";
                options.Password = "password";
                options.Page = page;
                options.ItemsPerPage = 10;
                return new DreamstimeApi().Search(options);
            }

            DreamstimeSearchResults first = Search("flower", 1);

            Assert.Equal(Titles(0, 10), first.Images.Select(image => image.Title));
            Assert.Equal(m_flowers[0].Id, first.Images[0].Id);
            Assert.Equal(m_flowers.Count, first.TotalResults);
            Assert.Equal(Titles(10, 10), Search("flower", 2).Images.Select(image => image.Title));
            Assert.Empty(Search(NO_MATCH, 1).Images);
            // The account's name and password travel in the query, so only over https.
            Assert.StartsWith("https://", new DreamstimeApiSearchOptions().ToString());
        }

        [Fact]
        public void OneTwoThreeRfReadsItsPages()
        {
            OneTwoThreeRfSearchResult Search(string query, int page)
            {
                OneTwoThreeRfApiSearchOptions options = new OneTwoThreeRfSearchOptions { Query = query }.ToOneTwoThreeRfApiSearchOptions();
                options.Page = page;
                options.PerPage = 10;
                return new OneTwoThreeRfApi("key", "affiliate").Search(options);
            }

            OneTwoThreeRfSearchResult first = Search("flower", 1);

            Assert.Equal(Titles(0, 10), first.Images.Select(image => image.Description));
            Assert.Equal(m_flowers[0].Id, first.Images[0].Id);
            Assert.Equal(m_flowers.Count, first.TotalResults);
            Assert.Equal(Titles(10, 10), Search("flower", 2).Images.Select(image => image.Description));
            Assert.Empty(Search(NO_MATCH, 1).Images);
        }

        [Fact]
        public void PhotobucketSearchesThroughItsSignedHttpsApi()
        {
            // The same arguments are passed on every call except the page and the query.
            SearchResult Search(string query, int page) =>
                new PhotobucketApi("key", "secret").Search2(query, 10, 10, page, 0, 0, PhotobucketResultType.Image, true);

            SearchResult first = Search("flower", 1);

            Assert.Equal(Titles(0, 10), first.PrimaryMedia.Select(media => media.Title));
            Assert.Equal(Url("i.photobucket.com", 0, m_flowers[0].Original), first.PrimaryMedia[0].Url.ToString());
            Assert.Equal(m_flowers.Count, first.TotalResults);
            Assert.Equal(Titles(10, 10), Search("flower", 2).PrimaryMedia.Select(media => media.Title));
            Assert.Empty(Search(NO_MATCH, 1).PrimaryMedia);
        }

        [Fact]
        public void ImageShackGathersPagesUntilTheCountIsReached()
        {
            ImageShackImagesSearchResult Search(string query, int page, int count) =>
                new ImageShackApi().Search(new ImageShackApiSearchOptions { Query = query, Page = page, Count = count, StartIndex = page * ImageShackSite.PAGE_SIZE });

            ImageShackImagesSearchResult first = Search("flower", 0, 10);

            // Although Count is 10, the first call is expected to return exactly the first
            // ImageShackSite.PAGE_SIZE matches, compared by their original image URLs.
            Assert.Equal(m_flowers.Take(ImageShackSite.PAGE_SIZE).Select(picture => Catalogue.ImageUrl("imageshack.us", picture, picture.Original)), first.Images.Select(image => image.Url));
            Assert.Equal(Url("imageshack.us", 0, m_flowers[0].Fit(140)), first.Images[0].ThumbnailUrl);
            // Page 1, starting at PAGE_SIZE, is expected to return nothing for this query.
            Assert.Empty(Search("flower", 1, 10).Images);
            Assert.Empty(Search(NO_MATCH, 0, 10).Images);
        }

        [Fact]
        public void FlickrSearchesThroughTheReplacementLibrary()
        {
            Photos Search(string query, int page)
            {
                PhotoSearchOptions options = new FlickrSearchOptions { Query = query }.ToPhotoSearchOptions();
                // All extras are requested so the results carry the image URLs checked below,
                // small fitted within 240 and large within 1024.
                options.Extras = PhotoSearchExtras.All;
                options.Page = page;
                options.PerPage = 10;
                return new Flickr("key").PhotosSearch(options);
            }

            Photos first = Search("flower", 1);

            Assert.Equal(Titles(0, 10), first.PhotoCollection.Select(photo => photo.Title));
            Assert.Equal(Url("farm1.static.flickr.com", 0, m_flowers[0].Fit(240)), first.PhotoCollection[0].SmallUrl);
            Assert.Equal(Url("farm1.static.flickr.com", 0, m_flowers[0].Fit(1024)), first.PhotoCollection[0].LargeUrl);
            Assert.Equal(m_flowers.Count, first.TotalPhotos);
            Assert.Equal(Titles(10, 10), Search("flower", 2).PhotoCollection.Select(photo => photo.Title));
            Assert.Empty(Search(NO_MATCH, 1).PhotoCollection);
        }

        [Fact]
        public void PicasaQueriesItsFeedThroughTheReplacementLibrary()
        {
            // The Picasa feed's start index is one-based like SmugMug's, so 0 is sent as 1 and 10
            // as 11.
            PicasaFeed Search(string query, int start) =>
                new PicasaService("Dalmevo").Query(new PhotoQuery("http://picasaweb.google.com/data/feed/api/all") { Query = query, StartIndex = start + 1, NumberToRetrieve = 10 });

            PicasaFeed first = Search("flower", 0);

            // Each entry's title is read from its summary text.
            Assert.Equal(Titles(0, 10), first.Entries.Select(entry => entry.Summary.Text));
            Assert.Equal(Url("lh3.ggpht.com", 0, m_flowers[0].Original), first.Entries[0].Media.Content.Attributes["url"]);
            Assert.Equal(m_flowers.Count, first.TotalResults);
            Assert.Equal(Titles(10, 10), Search("flower", 10).Entries.Select(entry => entry.Summary.Text));
            Assert.Empty(Search(NO_MATCH, 0).Entries);
        }

        [Fact]
        public void FotoliaSearchesThroughXmlRpc()
        {
            FotoliaSearchResult Search(string query, int start) =>
                new FotoliaApi("key").Search(new FotoliaSearchOptions { Query = query, StartIndex = start, Count = 10 }.ToFotoliaApiSearchOptions());

            FotoliaSearchResult first = InThai(() => Search("flower", 0));

            // Both sides are sorted before the comparison, so only which photos are on the page is
            // checked, not their order.
            Assert.Equal(Titles(0, 10).OrderBy(title => title), first.Photos.Select(photo => photo.Title).OrderBy(title => title));
            // The photo is looked up by catalogue Id rather than position because the order is not
            // checked; Single also fails if that Id appears twice.
            FotoliaPhoto rose = first.Photos.Single(photo => photo.Id == m_flowers[0].Id);
            Assert.Equal(Url("static.fotolia.com", 0, m_flowers[0].Fit(400)), rose.LargeThumbnail.Url);
            Assert.Equal(3, rose.Licenses.Count);
            // The creation date must equal the catalogue's date even though parsing ran under Thai
            // culture, whose calendar years differ.
            Assert.Equal(m_flowers[0].Taken, rose.CreationDate);
            Assert.Equal(m_flowers.Count, first.TotalResults);
            Assert.Equal(Titles(10, 10).OrderBy(title => title), Search("flower", 10).Photos.Select(photo => photo.Title).OrderBy(title => title));
            Assert.Empty(Search(NO_MATCH, 0).Photos);
        }

        [Fact]
        public void BingSearchesThroughItsSoapService()
        {
            // Each Specified flag is set beside its value because the serialized request leaves
            // out an optional value field whose flag is false, so without them the offset and
            // count would not be sent.
            SearchResponse Search(string query, int start) =>
                new LiveSearchService().Search(new SearchRequest
                {
                    AppId = "app",
                    Query = query,
                    Sources = new[] { SourceType.Image },
                    Image = new ImageRequest { Offset = (uint)start, OffsetSpecified = true, Count = 10, CountSpecified = true }
                });

            SearchResponse first = Search("flower", 0);

            Assert.Equal(Titles(0, 10), first.Image.Results.Select(image => image.Title));
            Assert.Equal(Url("ts1.images.live.com", 0, m_flowers[0].Original), first.Image.Results[0].MediaUrl);
            // The service reports sizes as unsigned integers, hence the casts here and for the
            // total.
            Assert.Equal((uint)m_flowers[0].Height, first.Image.Results[0].Height);
            Assert.Equal((uint)m_flowers.Count, first.Image.Total);
            Assert.Equal(Titles(10, 10), Search("flower", 10).Image.Results.Select(image => image.Title));
            // Results can come back null for no match, so an empty array stands in for it to let
            // Assert.Empty run.
            Assert.Empty(Search(NO_MATCH, 0).Image.Results ?? new ImageResult[0]);
        }

        [Fact]
        public void YahooSearchesItsImageService()
        {
            YahooImageSearchResponse Search(string query, int start) =>
                new YahooImageSearchRequest { ApplicationId = "app", SearchOptions = new YahooSearchOptions { Query = query, StartIndex = start, Count = 10 } }.GetResponse();

            YahooImageSearchResponse first = Search("flower", 0);

            Assert.Equal(Titles(0, 10), first.Results.Select(image => image.Title));
            Assert.Equal(Url("thm.images.yahoo.example", 0, m_flowers[0].Original), first.Results[0].Url);
            Assert.Equal(m_flowers.Count, first.TotalResultsAvailable);
            Assert.Equal(Titles(10, 10), Search("flower", 10).Results.Select(image => image.Title));
            // For Yahoo, no match is expected as null Results, not an empty list.
            Assert.Null(Search(NO_MATCH, 0).Results);
        }
    }
}
