/*
 * Merges several picture providers into one paged stream by interleaving their results in blocks.
 * The first Search creates a SearchManager per enabled provider. AddIndices lays out m_indices,
 * which maps each overall position to a provider and to that provider's own result index, rotating
 * through the active providers m_countPerProvider entries at a time. Each Search turns the page
 * into a per-provider start and count, starts every provider, and waits until the handlers report
 * all answers, a timeout passes, or Dispose runs. GetResultsFromMix then takes pictures in layout
 * order, and a provider that returns short or nothing is dropped from the layout from that page
 * on.
 */
namespace Galvitix.Core.Providers.All
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using Client.Controls;
    using Client.Controls.SearchOptions;
    using Core.Logging;
    using Core.Pictures;
    using Core.Search;
    using System.Linq;

    /// <summary>
    /// ProviderAttribute.CompareTo ranks a higher Position first, so 1000 places this entry ahead
    /// of lower-positioned providers when attributes are sorted with it; an empty query is not
    /// searched.
    /// </summary>
    [Provider(
        Guid = "aeb7e85a-167f-497b-824c-b4e2332cd3bd",
        DisplayName = "All Sources",
        Position = 1000,

        IconUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderIcons/All.png",
        LogoUri = "pack://application:,,,/Dalmevo.Core;component/Resources/ProviderLogos/All.png",

        IsEmptySearchEnabled = false,
        IsAsync = false,
        IsExternal = false,

        SearchInputControlType = typeof(KeywordHistorySearchTextBox),
        SearchOptionsControlType = typeof(AllProviderSearchOptionsControl),
        SearchOptionsType = typeof(AllProviderSearchOptions))]
    internal class AllProvider : IDisposable, IProvider
    {
        /// <summary>
        /// Set by Dispose; Search, the helpers and the handlers check it first and return null, 0
        /// or nothing once it is set.
        /// </summary>
        private bool m_isDisposed;
        /// <summary>
        /// Guards the round state: results, layout, reply counters and search details. The handlers
        /// take it too, and Monitor locks are re-entrant, so RemoveProviderFromIndicesList can lock
        /// again from inside a handler.
        /// </summary>
        private readonly object m_searchLock = new object();
        /// <summary>
        /// Guards only the one-time creation of the search managers in Search.
        /// </summary>
        private readonly object m_searchManagersInitializingLock = new object();
        private ProviderSearchOptions m_lastProviderSearchOptions;
        /// <summary>
        /// Incremented by every Search; a call whose number is no longer the latest when its wait
        /// ends returns null instead of results.
        /// </summary>
        private int m_searchIndex;
        /// <summary>
        /// Block length per provider in the layout, taken from ResultsPerProvider on the first
        /// Search.
        /// </summary>
        private int m_countPerProvider;
        /// <summary>
        /// Replies counted in the current round; when it reaches m_expectedProviderToReturnResults
        /// the handlers signal m_waitForAllResults.
        /// </summary>
        private int m_providersReturnedResults;
        /// <summary>
        /// Number of providers asked in the current round, one per entry in m_searchDetails.
        /// </summary>
        private int m_expectedProviderToReturnResults;
        /// <summary>
        /// Order matters: Search treats WaitAny index 1 as disposal.
        /// </summary>
        private readonly WaitHandle[] m_waitForAllResultsOrDispose;

        /// <summary>
        /// Per-provider start index and count for the current page, rebuilt by each Search; replies
        /// for providers not in it are ignored.
        /// </summary>
        private Dictionary<ProviderType, SearchDetails> m_searchDetails = new Dictionary<ProviderType, SearchDetails>();
        /// <summary>
        /// Providers still in the rotation; a provider leaves it for good once it returns fewer
        /// results than asked, or none.
        /// </summary>
        private readonly List<ProviderType> m_activeProviders = new List<ProviderType>();
        private readonly List<ProviderType> m_providersOrder = new List<ProviderType>();
        /// <summary>
        /// Global layout: entry i names the provider that supplies overall position i and that
        /// provider's own index for it. It grows at the end and shrinks when a provider is dropped.
        /// </summary>
        private readonly List<AllProviderIndex> m_indices = new List<AllProviderIndex>();
        /// <summary>
        /// Last own index handed out per active provider; starts at -1 so the provider's first
        /// entry gets index 0.
        /// </summary>
        private readonly Dictionary<ProviderType, int> m_lastProviderIndices = new Dictionary<ProviderType, int>();
        private readonly Dictionary<ProviderType, SearchManager> m_searchManagers = new Dictionary<ProviderType, SearchManager>();

        private readonly ManualResetEvent m_waitForDispose = new ManualResetEvent(false);
        private readonly ManualResetEvent m_waitForAllResults = new ManualResetEvent(false);

        /// <summary>
        /// Pictures received this round, per provider; each key is added at most once per round.
        /// </summary>
        private readonly Dictionary<ProviderType, List<Picture>> m_results = new Dictionary<ProviderType, List<Picture>>();

        public AllProvider()
        {
            m_waitForAllResultsOrDispose = new WaitHandle[] { m_waitForAllResults, m_waitForDispose };
        }


        #region properties

        /// <summary>
        /// Waits are shorter when more providers are active: more than 8 gives 15 s, 6 to 8 gives
        /// 20 s, 3 to 5 gives 25 s, and 2 or fewer give 30 s. For example, 4 active providers wait
        /// 25000 ms.
        /// </summary>
        private int SearchTimeout
        {
            get
            {
                lock (m_searchLock)
                {
                    var activeProvidersCount = m_activeProviders.Count;
                    if (activeProvidersCount > 8)
                    {
                        Log.Debug("waiting 15 seconds because {0} active providers left", activeProvidersCount);
                        return 15000;
                    }
                    if (activeProvidersCount > 5)
                    {
                        Log.Debug("waiting 20 seconds because {0} active providers left", activeProvidersCount);
                        return 20000;
                    }
                    if (activeProvidersCount > 2)
                    {
                        Log.Debug("waiting 25 seconds because {0} active providers left", activeProvidersCount);
                        return 25000;
                    }
                    Log.Debug("waiting 30 seconds because {0} active providers left", activeProvidersCount);
                    return 30000;
                }
            }
        }

        #endregion


        #region public methods

        /// <summary>
        /// Returns one page of mixed pictures, or null when disposed, when given options of another
        /// type, when no provider has entries on the page, or when a newer Search has superseded
        /// this one. totalResultsCount is the sum of the providers' estimates, or -1 when none
        /// offers one; noResultsMeansEnd is false when an empty page should not be read as the end.
        /// </summary>
        public List<Picture> Search(ProviderSearchOptions searchOptions, out int totalResultsCount, out bool noResultsMeansEnd)
        {
            if (m_isDisposed)
            {
                totalResultsCount = 0;
                noResultsMeansEnd = true;
                return null;
            }

            noResultsMeansEnd = true;

            var allSearchOptions = searchOptions as AllProviderSearchOptions;
            if (allSearchOptions == null)
            {
                if (Log.Error())
                {
                    Log.Error("Got wrong search options for All provider");
                }
                totalResultsCount = 0;
                return null;
            }

            lock (m_searchManagersInitializingLock)
            {
                // Runs only while no managers exist, so later calls keep the first call's provider
                // list and block size; if no provider is enabled, this repeats on the next call.
                if (m_searchManagers.Count == 0)
                {
                    m_countPerProvider = allSearchOptions.ResultsPerProvider;
                    foreach (var providerSettings in allSearchOptions.Providers)
                    {
                        if (!providerSettings.IsEnabled)
                        {
                            continue;
                        }
                        var searchManager = new SearchManager(providerSettings.ProviderType, false, false, false);
                        // Handlers are attached once here and detached in Dispose.
                        searchManager.ResultsFound += SearchManager_ResultsFound;
                        searchManager.NoResultsFound += SearchManager_NoResultsFound;
                        m_providersOrder.Add(providerSettings.ProviderType);
                        m_searchManagers.Add(providerSettings.ProviderType, searchManager);
                        m_activeProviders.Add(providerSettings.ProviderType);
                        m_lastProviderIndices.Add(providerSettings.ProviderType, -1);
                    }
                }
            }

            int currentSearchIndex;

            lock (m_searchLock)
            {
                // This call's number is taken before any provider starts, so the check after the
                // wait can tell whether a newer call has begun.
                currentSearchIndex = m_searchIndex++;

                m_lastProviderSearchOptions = allSearchOptions;
                m_results.Clear();
                // Set then Reset leaves the event unsignalled for this round; a thread still
                // waiting from an earlier call may be released by the Set, and that call then
                // finds its number stale.
                m_waitForAllResults.Set();
                m_waitForAllResults.Reset();
                m_expectedProviderToReturnResults = 0;
                m_providersReturnedResults = 0;
                m_searchDetails.Clear();

                // Example with providers A and B and a block of 2: the layout reads A0 A1 B0 B1 A2
                // A3 B2 B3, so a page with StartIndex 2 and Count 4 asks B for its indices 0–1 and
                // A for 2–3.
                m_searchDetails = CalculateIndices(allSearchOptions.StartIndex, allSearchOptions.Count);

                foreach (KeyValuePair<ProviderType, SearchDetails> searchDetailsPair in m_searchDetails)
                {
                    m_expectedProviderToReturnResults++;
                    // The provider's own options object is reused and overwritten with the range
                    // and the shared query before its manager is started.
                    ProviderSearchOptions perProviderSearchOptions =
                        allSearchOptions.Providers.First(p => p.ProviderType.Equals(searchDetailsPair.Key)).SearchOptions;
                    perProviderSearchOptions.StartIndex = searchDetailsPair.Value.StartIndex;
                    perProviderSearchOptions.Count = searchDetailsPair.Value.Count;
                    perProviderSearchOptions.Query = searchOptions.Query;
                    // The handlers lock m_searchLock as well, so replies arriving on other threads
                    // are handled only after this block releases the lock.
                    m_searchManagers[searchDetailsPair.Key].Search(perProviderSearchOptions, false);
                }

                // No provider has entries on this page, for example when every provider has been
                // dropped.
                if (m_expectedProviderToReturnResults == 0)
                {
                    totalResultsCount = 0;
                    return null;
                }
            }

            // The wait happens outside the lock so the handlers can run. Index 0 means every
            // provider answered and 1 means Dispose ran; on timeout the page is built from
            // whatever has arrived.
            var waitHandle = WaitHandle.WaitAny(m_waitForAllResultsOrDispose, SearchTimeout);
            if(waitHandle == 1)
            {
                totalResultsCount = 0;
                return null;
            }

            lock (m_searchLock)
            {
                totalResultsCount = CalculateEstimatedTotalResultsCount();
                // A newer Search has started meanwhile and overwritten this round's state, so this
                // call returns nothing and marks the empty page as not the end.
                if (currentSearchIndex != m_searchIndex - 1)
                {
                    noResultsMeansEnd = false;
                    return null;
                }
                return GetResultsFromMix(out noResultsMeansEnd);
            }
        }

        public void Dispose()
        {
            // Signalling first wakes a Search blocked in WaitAny, which then returns null.
            m_waitForDispose.Set();
            m_isDisposed = true;

            foreach (var searchManager in m_searchManagers.Values)
            {
                searchManager.ResultsFound -= SearchManager_ResultsFound;
                searchManager.NoResultsFound -= SearchManager_NoResultsFound;
                searchManager.Dispose();
            }
        }

        #endregion




        #region private methods

        /// <summary>
        /// Adds up the estimates of the managers that offer one; returns -1 when none does, so 0
        /// means the available estimates summed to zero.
        /// </summary>
        private int CalculateEstimatedTotalResultsCount()
        {
            if (m_isDisposed)
            {
                return 0;
            }

            int totalCount = -1;
            foreach (var searchManager in m_searchManagers.Values)
            {
                if (searchManager.EstimatedTotalResultsCountAvailable)
                {
                    if (totalCount == -1)
                    {
                        totalCount = 0;
                    }
                    totalCount += searchManager.EstimatedTotalResultsCount;
                }
            }
            return totalCount;
        }

        /// <summary>
        /// Walks m_indices from the page's StartIndex and, for each entry, takes the next picture
        /// from that entry's provider. It is called under m_searchLock after the round ends.
        /// </summary>
        private List<Picture> GetResultsFromMix(out bool noResultsMeansEnd)
        {
            if (m_isDisposed)
            {
                noResultsMeansEnd = true;
                return null;
            }

            noResultsMeansEnd = true;
            var activeProvidersCopy = new List<ProviderType>(m_activeProviders);

            // remove providers which didn't return results, and also remove the starts of the blocks
            foreach (var activeProviderType in activeProvidersCopy)
            {
                SearchDetails searchDetails;
                // A provider that was asked on this page but sent nothing, for example after a
                // timeout, loses every layout entry from its requested start onward.
                if (!m_results.ContainsKey(activeProviderType) && m_searchDetails.TryGetValue(activeProviderType, out searchDetails))
                {
                    // we didn't get results from this provider for the given indices, remove it from our search
                    RemoveProviderFromIndicesList(activeProviderType, searchDetails.StartIndex - 1);
                    if (Log.Fatal())
                    {
                        Log.Fatal("Didn't get results from {0}, removing it from list from index {1}", activeProviderType.DisplayName, searchDetails.StartIndex - 1);
                    }
                }
            }

            var result = new List<Picture>();
            int count = 0;
            foreach (var pictures in m_results.Values)
            {
                count += pictures.Count;
            }

            if (count > 0)
            {
                // Example with block 2, providers A and B, page 0–3: if B sent one picture and its
                // entries past index 0 were trimmed, the slice reads A0 A1 B0 A2, the total is 3,
                // and the loop takes A, A, B.
                for (int i = 0; i < count; i++)
                {
                    // Entries of dropped providers were removed from this point on, so the slice
                    // lines up with the pictures actually received.
                    var index = i + m_lastProviderSearchOptions.StartIndex;
                    var pictures = m_results[m_indices[index].ProviderType];
                    Picture alias = pictures[0];
                    pictures.RemoveAt(0);
                    result.Add(alias);
                }
            }

            // An empty page while providers remain is not the end; the caller may ask again.
            if (result.Count == 0 && m_activeProviders.Count > 0)
            {
                noResultsMeansEnd = false;
            }

            return result;
        }

        /// <summary>
        /// Maps the overall range [startIndex, startIndex + count) to one entry per provider:
        /// StartIndex is that provider's first own index in the range, and Count is how many of its
        /// entries fall there. The layout is extended first when the range reaches its end.
        /// </summary>
        private Dictionary<ProviderType, SearchDetails> CalculateIndices(int startIndex, int count)
        {
            var searchDetails = new Dictionary<ProviderType, SearchDetails>();
            if (startIndex + count >= m_indices.Count)
            {
                AddIndices(startIndex, count);
            }

            // Math.Min caps the range when the layout could not grow, for example when no provider
            // is active.
            for (int i = startIndex; i < Math.Min(startIndex + count, m_indices.Count); i++)
            {
                var index = m_indices[i];
                if (!searchDetails.ContainsKey(index.ProviderType))
                {
                    searchDetails.Add(index.ProviderType, new SearchDetails(-1, 0));
                }

                searchDetails[index.ProviderType].Count++;
                if (searchDetails[index.ProviderType].StartIndex == -1)
                {
                    searchDetails[index.ProviderType].StartIndex = index.ProviderIndex;
                }
            }

            return searchDetails;
        }

        private void RemoveProviderFromIndicesList(SearchResults searchResults)
        {
            RemoveProviderFromIndicesList(searchResults.ProviderType, searchResults.EndIndex);
        }

        /// <summary>
        /// Drops providerType from the rotation and deletes its layout entries whose own index is
        /// above endIndex, starting at the current page's StartIndex so earlier pages keep their
        /// positions. Passing start - 1 removes every entry from that start on, and later entries
        /// shift down so other providers fill the gap.
        /// </summary>
        private void RemoveProviderFromIndicesList(ProviderType providerType, int endIndex)
        {
            if (m_isDisposed)
            {
                return;
            }

            lock (m_searchLock)
            {
                m_activeProviders.Remove(providerType);
                m_lastProviderIndices.Remove(providerType);

                // The index is not incremented after a removal, because RemoveAt moves the next
                // entry into slot i.
                for (int i = m_lastProviderSearchOptions.StartIndex; i < m_indices.Count;)
                {
                    AllProviderIndex searchIndex = m_indices[i];
                    if (searchIndex.ProviderType.Equals(providerType) && searchIndex.ProviderIndex > endIndex)
                    {
                        m_indices.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Appends round-robin blocks until the layout holds at least startIndex + count * 2
        /// entries, one page beyond the one requested. Whole rounds are added, so it can overshoot:
        /// 3 providers with a block of 4 and a target of 20 end at 24 entries.
        /// </summary>
        private void AddIndices(int startIndex, int count)
        {
            if (m_isDisposed)
            {
                return;
            }

            lock (m_searchLock)
            {
                if (m_activeProviders.Count == 0)
                {
                    if (Log.Debug())
                    {
                        Log.Debug("AddIndices: No more active providers, will do nothing.");
                    }
                    return;
                }

                int providerIndex = 0;

                if (m_indices.Count > 0)
                {
                    AllProviderIndex lastIndex = m_indices.Last();
                    // The rotation continues after the provider of the last entry; if that
                    // provider has since been dropped, IndexOf gives -1 and the rotation restarts
                    // at the first active provider.
                    providerIndex = m_activeProviders.IndexOf(lastIndex.ProviderType) + 1;
                    if (providerIndex == m_activeProviders.Count)
                    {
                        providerIndex = 0;
                    }
                }

                int requiredCount = startIndex + count * 2;

                while (m_indices.Count < requiredCount)
                {
                    // Search Manager Running Multiple Threads So We Need To Check Each Time
                    if (m_isDisposed)
                    {
                        return;
                    }

                    for (int i = 0; i < m_activeProviders.Count; i++)
                    {
                        if (m_isDisposed)
                        {
                            return;
                        }

                        // The offset wraps around: with 3 providers and providerIndex 2, i = 0, 1,
                        // 2 visits providers 2, 0, 1.
                        int providerIndexInCollection = i + providerIndex;
                        if (providerIndexInCollection >= m_activeProviders.Count)
                        {
                            providerIndexInCollection -= m_activeProviders.Count;
                        }

                        for (int j = 0; j < m_countPerProvider; j++)
                        {
                            if (m_isDisposed)
                            {
                                return;
                            }

                            ProviderType providerType = m_activeProviders[providerIndexInCollection];
                            int lastProviderIndex = m_lastProviderIndices[providerType];
                            var index = new AllProviderIndex(lastProviderIndex + 1, providerType);
                            m_indices.Add(index);
                            m_lastProviderIndices[providerType] = lastProviderIndex + 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a reply whose start matches this round's request counts. It drops the provider from
        /// that start on and may complete the round; replies for other starts are stale and are
        /// only logged.
        /// </summary>
        private void SearchManager_NoResultsFound(string query, ProviderType providerType, int startIndex, int endIndex, bool anyResultsAvaialable, bool isLimited)
        {
            if (m_isDisposed)
            {
                return;
            }

            lock (m_searchLock)
            {
                if(Log.Debug())
                {
                    Log.Debug("No results found in All Provider from provider {0}", providerType.DisplayName);
                }

                SearchDetails searchDetails;
                if (!m_searchDetails.TryGetValue(providerType, out searchDetails))
                {
                    return;
                }
                if (startIndex == searchDetails.StartIndex)
                {
                    RemoveProviderFromIndicesList(providerType, startIndex - 1);
                    m_providersReturnedResults++;
                    if (m_providersReturnedResults == m_expectedProviderToReturnResults)
                    {
                        // done
                        m_waitForAllResults.Set();
                    }
                }
                else
                {
                    if (Log.Warn())
                    {
                        Log.Warn("Got no results with start index {0}, but current start index is {1}", startIndex, m_searchDetails[providerType].StartIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts the first reply per provider whose start matches this round's request;
        /// duplicates and stale replies are only logged.
        /// </summary>
        private void SearchManager_ResultsFound(SearchResults searchResults)
        {
            if (m_isDisposed)
            {
                return;
            }

            lock (m_searchLock)
            {
                SearchDetails searchDetails;
                if (!m_searchDetails.TryGetValue(searchResults.ProviderType, out searchDetails))
                {
                    return;
                }

                if (Log.Debug())
                {
                    Log.Debug("All Provider - found {0} results from {1}. Requested start index: {2}, requested count: {3}", searchResults.Pictures.Count, searchResults.ProviderType.DisplayName, searchDetails.StartIndex, searchDetails.Count);
                }

                if (searchResults.StartIndex == searchDetails.StartIndex && !m_results.ContainsKey(searchResults.ProviderType))
                {
                    m_results.Add(searchResults.ProviderType, searchResults.Pictures);
                    // Fewer pictures than asked means the provider has run out: it leaves the
                    // rotation, and its entries past the reply's EndIndex are trimmed so the other
                    // providers fill later pages.
                    if (searchResults.Pictures.Count < searchDetails.Count)
                    {
                        RemoveProviderFromIndicesList(searchResults);
                    }
                    m_providersReturnedResults++;
                    if (m_providersReturnedResults == m_expectedProviderToReturnResults)
                    {
                        // done
                        m_waitForAllResults.Set();
                    }
                }
                else
                {
                    if (Log.Warn())
                    {
                        Log.Warn("Got results from {0} with start index {1}, but current start index is {2}", searchResults.ProviderType.DisplayName, searchResults.StartIndex, searchDetails.StartIndex);
                    }
                }
            }
        }
        #endregion
    }
}
