namespace Galvitix.Core.Providers
{
    using System;
    using System.Windows.Media.Imaging;
    using Client.Controls;

    /// <summary>
    /// ProviderAttribute is used to point out that a given class is a Provider, while also providing some additional information about the Provider.
    /// </summary>
    internal class ProviderAttribute : Attribute, IComparable
    {
        /// <summary>
        /// ProviderAttribute constructor
        /// </summary>
        public ProviderAttribute()
        {
            Guid = null;
            Position = 0;
            DisplayName = "Provider";
            IsExternal = true;
            IsCommercial = false;
            IsEmptySearchEnabled = false;
            SearchOptionsType = typeof(ProviderSearchOptions);
            SearchOptionsControlType = null;
            SearchInputControlType = typeof(SearchTextBox);
            PicturePreviewEventsHandlerType = typeof(ProviderPicturePreviewEventsHandler);
            IconUri = null;
            IconWhiteUri = null;
            LogoUri = null;
            IsLimited = false;
            LimitCount = -1;
            IsQueryGlobal = true;
            MaxResultsPerSearch = Int32.MaxValue;
            IsAsync = true;
            QuerySuggestionEnabled = true;
            OneSearchOnly = false;
            IsKeywordHistoryEnabled = true;
        }

        /// <summary>
        /// Provider's GUID
        /// </summary>
        public string Guid { get; set; }
        /// <summary>
        /// Position in the settings page
        /// </summary>
        public int Position { get; set; }
        /// <summary>
        /// Provider's display name - used in many places as a text label
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Does the provider get data from an external resource over the internet
        /// </summary>
        public bool IsExternal { get; set; }
        /// <summary>
        /// Is there a fee for the usage
        /// </summary>
        public bool IsCommercial { get; set; }
        /// <summary>
        /// Is the provider still returning results when the query is empty
        /// </summary>
        public bool IsEmptySearchEnabled { get; set; }
        /// <summary>
        /// Type of the provider's search options. Has to derive from ProviderSearchOptions
        /// </summary>
        public Type SearchOptionsType { get; set; }
        /// <summary>
        /// Type of the UserControl that allows changing the search options
        /// </summary>
        public Type SearchOptionsControlType { get; set; }
        /// <summary>
        /// Type of the UserControl used for user input before sending a search query
        /// </summary>
        public Type SearchInputControlType { get; set; }
        /// <summary>
        /// Type of the class used for picture preview event handling
        /// </summary>
        public Type PicturePreviewEventsHandlerType { get; set; }
        /// <summary>
        /// URI for the provider's icon
        /// </summary>
        public string IconUri { get; set; }
        /// <summary>
        /// URI for the provider's icon, white color
        /// </summary>
        public string IconWhiteUri { get; set; }
        /// <summary>
        /// URI for the provider's logo
        /// </summary>
        public string LogoUri { get; set; }
        /// <summary>
        /// Does the provider limit results count
        /// </summary>
        public bool IsLimited { get; set; }
        /// <summary>
        /// Returned results count by the provider, if limited
        /// </summary>
        public int LimitCount { get; set; }
        /// <summary>
        /// Will one search term be used for all pages, or can the search term get updated
        /// </summary>
        public bool IsQueryGlobal { get; set; }
        /// <summary>
        /// Maximum number of results per search
        /// </summary>
        public int MaxResultsPerSearch { get; set; }
        /// <summary>
        /// Will result updates be sent one at a time or in groups
        /// </summary>
        public bool IsAsync { get; set; }
        /// <summary>
        /// Are query suggestions enabled in the search bar
        /// </summary>
        public bool QuerySuggestionEnabled { get; set; }
        /// <summary>
        /// Whether to search was called on this provider only when the application starts.
        /// If this option is true, search button should be disabled and the app should not search it.
        /// </summary>
        public bool OneSearchOnly { get; set; }
        /// <summary>
        /// Whether to enable keyword history for this provider
        /// </summary>
        public bool IsKeywordHistoryEnabled { get; set; }
        /// <summary>
        /// Builds a new BitmapImage on every read. Without a URI it returns an empty image rather
        /// than null.
        /// </summary>
        public BitmapImage Icon
        {
            get 
            { 
                if(IconUri != null)
                {
                    return new BitmapImage(new Uri(IconUri));
                }
                return new BitmapImage(); 
            }
        }

        /// <summary>
        /// Get the IconWhite property as a BitmapImage
        /// </summary>
        public BitmapImage IconWhite
        {
            get
            {
                if(IconWhiteUri != null)
                {
                    return new BitmapImage(new Uri(IconWhiteUri));
                }
                else
                {
                    // Without a white icon URI, this falls back to the normal icon.
                    return this.Icon;
                }
            }
        }

        /// <summary>
        /// Get the LogoUri as a BitmapImage
        /// </summary>
        public BitmapImage Logo
        {
            get 
            { 
                if(LogoUri != null)
                {
                    return new BitmapImage(new Uri(LogoUri));
                }
                return new BitmapImage(); 
            }
        }

        /// <summary>
        /// Compare two ProviderAttributes. The comparison is done by Position.
        /// </summary>
        /// <param name="obj">Object to compare to</param>
        /// <returns>
        /// -1 if this object is before, 1 if this object is afterwards, 0 if they are the same
        /// </returns>
        public int CompareTo(object obj)
        {
            // The ordering is inverted: a lower Position sorts after a higher one, so an ascending
            // sort lists the highest Position first. Objects that are not a ProviderAttribute
            // always compare as 1.
            if(obj is ProviderAttribute)
            {
                ProviderAttribute attribute = (ProviderAttribute)obj;
                if (Position < attribute.Position)
                    return 1;
                if (Position == attribute.Position)
                    return 0;
                if (Position > attribute.Position)
                    return -1;
            }
            return 1;
        }
    }
}
