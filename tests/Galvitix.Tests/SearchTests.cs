/*
 * Exercises the search and favorites logic that needs no network. It covers how a running search
 * is subtracted from a wanted range, how an item range maps onto a site's page, how keyword
 * options clone, the stored keyword history, and tag bookkeeping with its favorite-state event.
 * KeywordHistoryManager and FavoritesManager are static and shared with the other tests. So the
 * history test leaves the history cleared, and the tags test always removes its event handler.
 */
using System.Collections.Generic;
using System.Linq;
using Galvitix.Core.Favorites;
using Galvitix.Core.Pictures;
using Galvitix.Core.Providers;
using Galvitix.Core.Search;
using Xunit;

namespace Galvitix.Tests
{
    /// <summary>
    /// The parts of searching and of the favorites that load under Mono: the ranges the search
    /// manager asks for, the pages a paged site is asked for, the keyword history and the tags.
    /// </summary>
    public class SearchTests
    {
        /// <summary>
        /// The pieces FindNotCurrentlySearchingIndices keeps: those with a count.
        /// </summary>
        private static string[] Missing(SearchDetails wanted, SearchDetails searching)
        {
            // A range prints with both ends included, so a piece starting at 15 with a count of 5
            // reads [15..19].
            return (wanted - searching).Where(details => details.Count > 0).Select(details => details.ToString()).ToArray();
        }

        [Fact]
        public void ARunningSearchLeavesOnlyTheUncoveredPartOfARangeMissing()
        {
            // Start 10 and count 10, so the wanted items are 10 through 19.
            var wanted = new SearchDetails(10, 10);

            Assert.Equal(new[] { "[15..19]" }, Missing(wanted, new SearchDetails(5, 10)));
            Assert.Equal(new[] { "[10..14]" }, Missing(wanted, new SearchDetails(15, 10)));
            // A running search over items 12 and 13 sits inside the wanted range and splits what
            // is left into two pieces, 10 to 11 and 14 to 19.
            Assert.Equal(new[] { "[10..11]", "[14..19]" }, Missing(wanted, new SearchDetails(12, 2)));
            Assert.Empty(Missing(wanted, new SearchDetails(0, 40)));
            // A range that only touches the wanted one, starting at 20 or ending at 9, makes the
            // subtraction return no pieces at all.
            Assert.Empty(wanted - new SearchDetails(20, 5));
            Assert.Empty(wanted - new SearchDetails(0, 10));
        }

        [Fact]
        public void ARangeBecomesThePageThatHoldsItWithinTheSitesLimit()
        {
            // Each triple is a start index, a count and the largest page the site serves; the last
            // asks for 60 items from a site that serves at most 50.
            foreach (int[] range in new[] { new[] { 0, 20, 50 }, new[] { 21, 21, 100 }, new[] { 45, 10, 50 }, new[] { 7, 5, 5 }, new[] { 130, 60, 50 } })
            {
                var options = new ProviderSearchOptions { StartIndex = range[0], Count = range[1] };
                PageDetails page = options.ToPageDetails(range[2]);

                // The page number times the page size plus the skip must land exactly on the
                // requested start.
                Assert.Equal(options.StartIndex, page.PageNumber * page.Count + page.Skip);
                Assert.True(page.Count <= range[2]);
                // Either the requested items all fit on the page after the skip, or the page is as
                // large as allowed, capped by the count or by the site's limit.
                Assert.True(page.Skip + options.Count <= page.Count || page.Count == System.Math.Min(options.Count, range[2]));
            }
            // Start 42 with pages of 21 falls at the head of the third page, which is numbered 2
            // because numbering starts at 0.
            Assert.Equal(2, new ProviderSearchOptions { StartIndex = 42, Count = 21 }.ToPageDetails(21).PageNumber);
        }

        [Fact]
        public void KeywordOptionsSearchTheQueryAsAllItsWordsAndCloneApart()
        {
            var options = new KeywordSearchOptions { Query = "red rose", AnyWordQuery = "garden", StartIndex = 20, Count = 10 };
            // The clone's query is changed afterward to show that the original keeps its own.
            var clone = (KeywordSearchOptions)options.Clone();
            clone.Query = "tulip";

            Assert.Equal("red rose", options.AllWordsQuery);
            Assert.Equal("tulip", clone.AllWordsQuery);
            Assert.Equal("garden", clone.AnyWordQuery);
            // EndIndex includes its last item: start 20 plus count 10 minus 1 gives 29, and the
            // clone carries it over.
            Assert.Equal(29, clone.EndIndex);
        }

        [Fact]
        public void TheKeywordHistoryKeepsTheLatestTwentyNewestFirstAcrossARestart()
        {
            // Load comes first so that Clear and the later Shutdown act on the stored history.
            KeywordHistoryManager.Load();
            KeywordHistoryManager.Clear();
            for (int i = 0; i < 22; i++)
            {
                KeywordHistoryManager.AddKeyword("word" + i);
            }
            // Adding a keyword that is already present moves it to the front instead of adding a
            // second entry.
            KeywordHistoryManager.AddKeyword("word10");
            // Shutdown writes the history and Load reads it back, so the assertions check what
            // survives a restart.
            KeywordHistoryManager.Shutdown();
            KeywordHistoryManager.Load();

            List<string> names = KeywordHistoryManager.Keywords.Select(keyword => keyword.Name).ToList();
            // Of word0 to word21 the two oldest fall away, leaving word2 to word21 with word10
            // moved to the front.
            Assert.Equal(20, names.Count);
            Assert.Equal(new[] { "word10", "word21", "word20" }, names.Take(3));
            Assert.Equal("word2", names.Last());
            Assert.Equal(1, KeywordHistoryManager.Keywords.Count(keyword => keyword.IsFirst));
            KeywordHistoryManager.Clear();
            Assert.Empty(KeywordHistoryManager.Keywords);
        }

        private static Picture NewPicture(string name)
        {
            var picture = new Picture("http://pictures.example/" + name, name, null);
            picture.Sizes.Add(Size.Original, "http://pictures.example/" + name + ".png", 800, 600);
            return picture;
        }

        /// <summary>
        /// Without the picture logs: they name the picture's provider, which can't load under
        /// Mono.
        /// </summary>
        [Fact]
        public void TagsFollowTheirPicturesAndTellWhenOneStopsBeingAFavorite()
        {
            FavoritesManager.Load();
            Picture rose = NewPicture("rose");
            Picture tulip = NewPicture("tulip");
            var changes = new List<string>();
            // Each change in a picture's favorite state is recorded in order, as its URL followed
            // by + or -.
            System.Action<string, bool> stateChanged = (url, isFavorite) => changes.Add(url + (isFavorite ? " +" : " -"));
            FavoritesManager.StateChanged += stateChanged;
            try
            {
                FavoritesManager.TagPicture(new Tag("Flowers"), rose, false);
                FavoritesManager.TagPicture(new Tag("red"), rose, false);
                // Tag names match regardless of case, so this puts the tulip under the existing
                // Flowers tag.
                FavoritesManager.TagPicture(new Tag("flowers"), tulip, false);
                // A rename may change only the case; renaming Flowers then carries both pictures
                // over to Spring.
                FavoritesManager.RenameTag("red", "Red");
                FavoritesManager.RenameTag("Flowers", "Spring");

                Assert.Equal(new[] { "All Tags", "Red", "Spring" }, FavoritesManager.Tags.Select(tag => tag.Name));
                Assert.Equal(new[] { rose, tulip }, FavoritesManager.GetTagPictures("spring"));
                // Untagging a tag the tulip never had changes no count: All Tags and Spring still
                // hold both pictures, and Red holds only the rose.
                FavoritesManager.UntagPicture(new Tag("Red"), tulip, false);
                Assert.Equal(new[] { 2, 1, 2 }, FavoritesManager.Tags.Select(tag => tag.Count));

                // The rose loses Red but keeps Spring, so it stays a favorite and raises no event.
                FavoritesManager.UntagPicture(new Tag("Red"), rose, false);
                FavoritesManager.RemoveTag(FavoritesManager.AllTags);
                // Removing Spring takes the last tag from both pictures, so each stops being a
                // favorite.
                FavoritesManager.RemoveTag("Spring");

                // Each picture raises + only once although it was tagged several times, and - once
                // when its last tag goes.
                Assert.Equal(new[] { rose.PreviewURL + " +", tulip.PreviewURL + " +", rose.PreviewURL + " -", tulip.PreviewURL + " -" }, changes);
                Assert.False(FavoritesManager.IsPictureInFavorites(rose));
                Assert.Equal(new[] { "All Tags" }, FavoritesManager.Tags.Select(tag => tag.Name));

                FavoritesManager.TagPicture(new Tag("Red"), rose, false);
                // RemovePicture drops the picture from every tag, All Tags included.
                FavoritesManager.RemovePicture(rose);
                Assert.Empty(FavoritesManager.GetTagPictures(FavoritesManager.AllTags));
            }
            finally
            {
                // The event is static, so the handler is removed even when an assertion fails.
                FavoritesManager.StateChanged -= stateChanged;
            }
        }
    }
}
