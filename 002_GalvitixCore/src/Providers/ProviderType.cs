using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;

using Galvitix.Core.Logging;

namespace Galvitix.Core.Providers
{
    /// <summary>
    /// Provides access to all possible providers in the system.
    /// </summary>
    /// <remarks>
    /// Use this class as follows:
    /// 
    /// <code>
    /// // Get all possible providers, with this we can access all possible provider attribute fields
    /// var providerTypes = ProvidersFactory.Providers;
    /// 
    /// // Get an example provider (the first one)
    /// var providerType = providerTypes[0];
    /// 
    /// // Get provider Guid
    /// Guid providerGuid = providerType.Guid;
    /// 
    /// // Get provider description
    /// string description = providerType.Description;
    /// 
    /// // ...
    /// 
    /// // Set a new provider type, STILL CAN'T INSTANTIATE WITH THIS GUID
    /// providerType.Guid = new Guid();
    /// </code>
    /// </remarks>
    public class ProviderType : IComparable
    {
        #region Private members
        private ProviderAttribute m_providerAttribute;
        #endregion

        #region Constructors
        public ProviderType()
        {
        }

        /// <summary>
        /// Keeps the last ProviderAttribute found on the type; with none, every attribute-based
        /// getter will throw NullReferenceException.
        /// </summary>
        public ProviderType( ICustomAttributeProvider type )
        {
            foreach( var attr in type.GetCustomAttributes( false ) )
            {
                if( attr is ProviderAttribute )
                {
                    m_providerAttribute = ( ProviderAttribute )attr;
                }
            }
        }
        #endregion
        #region Public properties

        /// <summary>
        /// Gets/Sets the unique identifier for this provider
        /// </summary>
        public Guid Guid
        {
            get
            {
                // Parsed from the attribute's string on each read, so an invalid Guid string
                // throws here.
                return new Guid( m_providerAttribute.Guid );
            }
            set
            {
                // Maps Guid to the correct Provider attribute implementation, or defaults to ProvidersFactory.DefaultProviderType
                var type = ProvidersFactory.GetProviderType( value );
                if( type == null )
                {
                    if( Log.Warn() )
                    {
                        Log.Warn(
                            "Attempting to create a provider type for guid '{0}', but type doesn't exist in providers factory. Will default to '{1}' provider.",
                            value, ProvidersFactory.DefaultProviderType.DisplayName );
                    }
                    type = ProvidersFactory.GetProviderType( ProvidersFactory.DefaultProviderType.Guid );
                }
                foreach( var attr in type.GetCustomAttributes( false ) )
                {
                    if( attr is ProviderAttribute )
                    {
                        m_providerAttribute = ( ProviderAttribute )attr;
                    }
                }
            }
        }
        /// <summary>
        /// Gets the <see cref="ProviderType"/> position according to 
        /// the <see cref="ProviderAttribute.Position"/>
        /// </summary>
        public int Position
        {
            get
            {
                return m_providerAttribute.Position;
            }
        }
        /// <summary>
        /// Gets the <see cref="ProviderType"/> user friendly display name according to
        /// the <see cref="ProviderAttribute.DisplayName"/>
        /// </summary>
        public string DisplayName
        {
            get
            {
                return m_providerAttribute.DisplayName;
            }
        }        
        /// <summary>
        /// Gets whether the <see cref="ProviderType"/> is being queried externally.
        /// </summary>
        public bool IsExternal
        {
            get
            {
                return m_providerAttribute.IsExternal;
            }
        }
        /// <summary>
        /// Gets whether the <see cref="ProviderType"/> is commercial or not.
        /// </summary>
        public bool IsCommercial
        {
            get
            {
                return m_providerAttribute.IsCommercial;
            }
        }

        /// <summary>
        /// Gets whether the <see cref="ProviderType"/>'s <see cref="IProvider"/> 
        /// supports empty text search availability according to the
        /// <see cref="ProviderAttribute.IsEmptySearchEnabled"/>
        /// </summary>
        public bool IsEmptySearchEnabled
        {
            get
            {
                return m_providerAttribute.IsEmptySearchEnabled;
            }
        }

        /// <summary>
        /// Gets the type of the <see cref="ProviderType"/>'s <see cref="ProviderSearchOptions"/>
        /// corresponding the <see cref="ProviderAttribute.SearchOptionsType"/>
        /// </summary>
        public Type SearchOptionsType
        {
            get
            {
                return m_providerAttribute.SearchOptionsType;
            }
        }
        /// <summary>
        /// Gets the type of the <see cref="ProviderType"/>'s UI for the <see cref="ProviderSearchOptions"/>,
        /// corresponding to <see cref="ProviderAttribute.SearchOptionsControlType"/>
        /// </summary>
        public Type SearchOptionsControlType
        {
            get
            {
                return m_providerAttribute.SearchOptionsControlType;
            }
        }
        /// <summary>
        /// Gets the type of the <see cref="ProviderType"/>'s UI for the search landing page,
        /// corresponding to <see cref="ProviderAttribute.SearchInputControlType"/>
        /// </summary>
        public Type SearchInputControlType
        {
            get
            {
                return m_providerAttribute.SearchInputControlType;
            }
        }
        /// <summary>
        /// Gets the type of the <see cref="ProviderPicturePreviewEventsHandler"/> 
        /// corresponding the <see cref="ProviderAttribute.PicturePreviewEventsHandlerType"/>
        /// </summary>
        public Type PicturePreviewEventsHandlerType
        {
            get
            {
                return m_providerAttribute.PicturePreviewEventsHandlerType;
            }
        }

        /// <summary>
        /// Gets the icon image, as contained in the <see cref="ProviderAttribute"/>'s
        /// <see cref="ProviderAttribute.Icon"/> member.        
        /// </summary>
        public BitmapImage Icon
        {
            get
            {
                return m_providerAttribute.Icon;
            }
        }

        /// <summary>
        /// Gets the white icon image, as contained in the <see cref="ProviderAttribute"/>'s
        /// <see cref="ProviderAttribute.IconWhite"/> member.        
        /// </summary>
        public BitmapImage IconWhite
        {
            get
            {
                return m_providerAttribute.IconWhite;
            }
        }

        /// <summary>
        /// Gets the logo image, as contained in the <see cref="ProviderAttribute"/>'s
        /// <see cref="ProviderAttribute.Logo"/> member.
        /// </summary>
        public BitmapImage Logo
        {
            get
            {
                return m_providerAttribute.Logo;
            }
        }

        /// <summary>
        /// Gets whether <see cref="ProviderType"/> is capable of limiting
        /// numbers of results per search.
        /// </summary>
        public bool IsLimited
        {
            get
            {
                return m_providerAttribute.IsLimited;
            }
        }

        /// <summary>
        /// Gets the limit count for results for external providers.
        /// </summary>
        public int LimitCount
        {
            get
            {
                return m_providerAttribute.LimitCount;
            }
        }

        /// <summary>
        /// Gets whether <see cref="ProviderType"/> is capable of providing
        /// global query. External providers return false here.
        /// </summary>
        public bool IsQueryGlobal
        {
            get
            {
                return m_providerAttribute.IsQueryGlobal;
            }
        }

        /// <summary>
        /// Gets a number representing the maximum amount of results that can
        /// be requested per an individual query for this provider.
        /// </summary>
        public int MaxResultsPerSearch
        {
            get
            {
                return m_providerAttribute.MaxResultsPerSearch;
            }
        }

        /// <summary>
        /// Gets whether <see cref="ProviderType"/> is asynchronous, and therefore it needs
        /// to be queried using a different thread.
        /// </summary>
        public bool IsAsync
        {
            get
            {
                return m_providerAttribute.IsAsync;
            }
        }

        public bool QuerySuggestionEnabled
        {
            get
            {
                return m_providerAttribute.QuerySuggestionEnabled;
            }
        }

        public bool OneSearchOnly
        {
            get
            {
                return m_providerAttribute.OneSearchOnly;
            }
        }

        public bool IsKeywordHistoryEnabled
        {
            get
            {
                return m_providerAttribute.IsKeywordHistoryEnabled;
            }
        }

        public bool HasAdvancedSearch
        {
            get
            {
                // Any options type other than the base ProviderSearchOptions counts as advanced
                // search.
                return SearchOptionsType != typeof( ProviderSearchOptions );
            }
        }
        #endregion
        #region Security

        /// <summary>
        /// Orders by Position in descending order: a lower Position compares as greater.
        /// Non-ProviderType objects also return 1.
        /// </summary>
        public int CompareTo( object obj )
        {
            if( obj is ProviderType )
            {
                ProviderType otherProvider = ( ProviderType )obj;
                if( this.Position < otherProvider.Position )
                    return 1;

                if( this.Position == otherProvider.Position )
                    return 0;

                if( this.Position > otherProvider.Position )
                    return -1;
            }

            return 1;
        }

        /// <summary>
        /// Two provider types are equal when their Guids match, whatever the other attribute
        /// values.
        /// </summary>
        public override bool Equals( object obj )
        {
            ProviderType otherProvider = obj as ProviderType;

            if( otherProvider == null )
                return false;

            return otherProvider.Guid.Equals( this.Guid );
        }

        public override int GetHashCode()
        {
            // Hashes the attribute's Guid string, which matches equality only while that string is
            // in one canonical form.
            return m_providerAttribute.Guid.GetHashCode();
        }

        public override string ToString()
        {
            return DisplayName;
        }

        #endregion
    }
}
