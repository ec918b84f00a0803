using System.Collections.Generic;
using System.Linq;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Favorites;
using Galvitix.Core.Pictures;

namespace Galvitix.Core.Providers.Favorites
{
    /// <summary>
    /// A provider that generates pictures, according to local tags/favorites.
    /// </summary>
    [Provider(
         Guid = "74483eae-31ea-4022-a3fd-f67c4755e875",
         Position = 300,
         DisplayName = "Favorites",
         IsExternal = false,
         IsQueryGlobal = false,
         QuerySuggestionEnabled = false,
         IsEmptySearchEnabled = false,
         SearchOptionsType = typeof(ProviderSearchOptions),
         SearchInputControlType = typeof(FavoritesComboBox),
         IconUri = @"pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/Favorites.png",
         LogoUri = @"pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/Favorites.png",
         OneSearchOnly = true, // Call this provider only once per search, no matter how many pages are required.
         IsKeywordHistoryEnabled = false)]
    internal class FavoritesProvider : IProvider
    {
        /// <summary>
        /// Every call loads all pictures of the tag and returns those from StartIndex on, since the
        /// provider runs only once per search.
        /// </summary>
        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            noResultsMeansEnd = true; // When no more results are returned, we stop.

            var pics = FavoritesManager.GetTagPictures(searchOptions.Query);
            var pictures = new List<Picture>();

            foreach(var pic in pics) pictures.Add(pic);

            // The total is the full tag size, not the number of pictures returned after skipping.
            totalResultsCount = pics.Count;

            // With 10 pictures, StartIndex 9 returns one picture and StartIndex 10 returns null,
            // which together with noResultsMeansEnd ends paging.
            if(searchOptions.StartIndex + 1 <= totalResultsCount)
                return pictures.Skip(searchOptions.StartIndex).ToList();
            return null;
        }
    }
}
