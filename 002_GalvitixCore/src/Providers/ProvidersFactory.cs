using System;
using System.Collections.Generic;
using System.Linq;
using Galvitix.Core.Logging;
using System.Reflection;
using Galvitix.Core.Collections;
using System.Linq.Expressions;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Providers
{
    /// <summary>
    /// Global static factory class to create new providers of all kind
    /// i.e. <see cref="IProvider"/>, <see cref="ProviderSearchOptions"/> and
    /// <see cref="IProviderSearchOptionsControl"/>
    /// </summary>
    internal static class ProvidersFactory
    {
        #region Static Constructors
        /// <summary>
        /// Scans the IProvider assembly for types marked with ProviderAttribute and maps each
        /// provider Guid to its type. On a type-load failure it uses a fixed list instead.
        /// </summary>
        static ProvidersFactory()           
        {
            m_guidsToTypes = new Dictionary<Guid, Type>();
            if (Log.Debug())
            {
                Log.Debug("Initializing ProvidersFactory");
            }

            Providers = new SealableList<ProviderType>();
            
            try
            {
                // We get all derived types from the IProvider interface
                Type iprovider = typeof(IProvider);
                Assembly current_assembly = Assembly.GetAssembly(iprovider);

                foreach (var t in current_assembly.GetTypes())
                    if (TypeUtil.IsTypeDerivedFromInterface(t, iprovider))
                        foreach (var attribute in t.GetCustomAttributes(false))
                        {
                            if (attribute is ProviderAttribute)
                            {
                                // After finding a provider, we map its unique identified (Guid) to its type in a Dictionary
                                // so that, upon request to a provider, we able to create it
                                m_guidsToTypes.Add(new Guid(((ProviderAttribute)attribute).Guid), t);

                                // Create a new ProviderType for every provider type.
                                Providers.Add(new ProviderType(t));
                            }
                        }
            }
            catch (ReflectionTypeLoadException reflEx)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to initialize providers inside ProvidersFactory constructor", reflEx);
                }

                // Each loader exception is logged separately so the failing type can be
                // identified.
                if (reflEx.LoaderExceptions.Length > 0)
                {
                    if (Log.Error())
                    {
                        Log.Error("The following LoaderExceptions were caught:");
                    }
                    if (Log.Error())
                    {
                        Log.Error("===========================================");
                    }
                    foreach (var ex in reflEx.LoaderExceptions)
                    {
                        Log.Error(ex);
                    }
                }

                // Some assembly is being loaded after the one above, so GetCustomAttributes would fail (not in the specific case of this assembly, but still, for safety)
                // so we do the initialization manually =/
                
                if (Log.Warn())
                {
                    Log.Warn("Manually creating providers list in ProvidersFactory");
                }

                // The fallback list must stay in step with the provider classes; a provider left
                // out here cannot be created after a load failure.
                AddTypeToProviders(typeof(Favorites.FavoritesProvider));
                AddTypeToProviders(typeof(Local.LocalProvider));
                AddTypeToProviders(typeof(All.AllProvider));
                AddTypeToProviders(typeof(Flickr.FlickrProvider));
                AddTypeToProviders(typeof(Google.GoogleProvider));
                AddTypeToProviders(typeof(Yahoo.YahooProvider));
                AddTypeToProviders(typeof(SmugMug.SmugMugProvider));
                AddTypeToProviders(typeof(DeviantArt.DeviantArtProvider));
                AddTypeToProviders(typeof(LiveSearch.LiveSearchProvider));
                AddTypeToProviders(typeof(Picasa.PicasaProvider));
                AddTypeToProviders(typeof(Photobucket.PhotobucketProvider));
                AddTypeToProviders(typeof(Facebook.FacebookProvider));
                AddTypeToProviders(typeof(Fotolia.FotoliaProvider));
                AddTypeToProviders(typeof(Crestock.CrestockProvider));
                AddTypeToProviders(typeof(Dreamstime.DreamstimeProvider));
                AddTypeToProviders(typeof(OneTwoThreeRf.OneTwoThreeRfProvider));
                AddTypeToProviders(typeof(ImageShack.ImageShackProvider));

                if (Log.Warn())
                {
                    Log.Warn("Manually sending home error log to solve ProvidersFactory loader exceptions");
                }

                // Sends a crash report even though start-up continues with the fixed list.
                CrashUtil.ReportCrash(false);
            }

            // Now that we have the providers list all set, we order it by its Position
            // so that in the future we can just query the list of providers and display them in their order
            Providers = new SealableList<ProviderType>(Providers.OrderBy(p => p.Position).ToList());
            Providers.Seal();

            // Set default provider ("All")
            DefaultProviderType = new ProviderType(typeof(All.AllProvider));

            if (Log.Debug())
            {
                Log.Debug("Finished initializing ProvidersFactory");
            }
        }
        #endregion

        #region Helper private methods
        /// <summary>
        /// Registers one provider by reading the Guid from its attribute; a type without
        /// ProviderAttribute makes the Guid read throw.
        /// </summary>
        private static void AddTypeToProviders(Type type)
        {
            var newProvider = new ProviderType(type);
            m_guidsToTypes.Add(newProvider.Guid, type);
            Providers.Add(newProvider);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Gets the default <see cref="ProviderType"/>
        /// </summary>
        public static ProviderType DefaultProviderType { get; private set; }

        /// <summary>
        /// Gets a list of <see cref="ProviderType"/>
        /// </summary>
        public static SealableList<ProviderType> Providers { get; private set; }
        #endregion

        #region Public methods
        /// <summary>
        /// Creates an <see cref="IProvider"/> to query according to passed <see cref="ProviderType"/>
        /// </summary>
        /// <param name="providerType">Provider type</param>
        /// <returns>A provider of corresponding type</returns>
        public static IProvider GetProvider(ProviderType providerType)
        {
            // Returns null for a Guid not registered, including a ProviderType built with the
            // parameterless constructor once its Guid is set.
            if (!m_guidsToTypes.ContainsKey(providerType.Guid))
            {
                if (Log.Warn())
                {
                    Log.Warn("Attempting to get provider from factory but providerType isn't a recognized provider, ProviderType.DisplayName = '{0}', ProviderType.Guid = '{1}'. Returning null", providerType.DisplayName, providerType.Guid);
                }
                return null;
            }

            return GetInstanceOfTypeFromProviderType<IProvider>(providerType, m_guidsToTypes[providerType.Guid]);
        }

        /// <summary>
        /// Returns null for an unknown Guid instead of throwing.
        /// </summary>
        public static Type GetProviderType(Guid providerTypeGuid)
        {
            return !m_guidsToTypes.ContainsKey(providerTypeGuid) ? null : m_guidsToTypes[providerTypeGuid];
        }
        
        /// <summary>
        /// Creates a <see cref="ProviderSearchOptions"/> object according to the passed <see cref="ProviderType"/>
        /// </summary>        
        /// <param name="providerType">Provider type</param>
        /// <returns>Search options object for the corresponding provider</returns>
        public static ProviderSearchOptions GetProviderSearchOptions(ProviderType providerType)
        {
            return GetInstanceOfTypeFromProviderType<ProviderSearchOptions>(providerType, providerType.SearchOptionsType);
        }

        /// <summary>
        /// Creates a <see cref="IProviderSearchOptionsControl"/> As user controls object according to the passed <see cref="ProviderType"/>
        /// </summary>        
        /// <param name="providerType">Provider type</param>
        /// <returns>A user control object for the corresponding provider</returns>
        public static IProviderSearchOptionsControl GetProviderSearchOptionsControl(ProviderType providerType)
        {
            return GetInstanceOfTypeFromProviderType<IProviderSearchOptionsControl>(providerType, providerType.SearchOptionsControlType);
        }

        /// <summary>
        /// Creates a <see cref="IProviderSearchInputControl"/> user controls object according to the passed <see cref="ProviderType"/>
        /// </summary>        
        /// <param name="providerType">Provider type</param>
        /// <returns>A search input user control object for the corresponding provider</returns>
        public static IProviderSearchInputControl GetProviderSearchInputControl(ProviderType providerType)
        {
            return GetInstanceOfTypeFromProviderType<IProviderSearchInputControl>(providerType, providerType.SearchInputControlType);
        }

        /// <summary>
        /// Creates a <see cref="ProviderPicturePreviewEventsHandler"/> object, for the passed <see cref="ProviderType"/>, 
        /// according to the passed <see cref="ProviderType"/>
        /// </summary>        
        /// <param name="providerType">Provider type</param>
        /// <returns>Picture events handler for the given provider</returns>
        public static ProviderPicturePreviewEventsHandler GetProviderPicturePreviewEventsHandler(ProviderType providerType)
        {
            return GetInstanceOfTypeFromProviderType<ProviderPicturePreviewEventsHandler>(providerType, providerType.PicturePreviewEventsHandlerType);
        }
        #endregion

        #region Private helper methods
        /// <summary>
        /// Creates an instance of a given type from the given <see cref="ProviderType"/>
        /// </summary>
        private static T GetInstanceOfTypeFromProviderType<T>(ProviderType providerType, Type type) where T : class
        {
            string objectTypeName = typeof(T).Name;

            if (!m_guidsToTypes.ContainsKey(providerType.Guid))
            {
                if (Log.Warn())
                {
                    Log.Warn("Attempting to get {0} from factory but providerType isn't a recognized provider. ProviderType.DisplayName = '{1}', ProviderType.Guid = '{2}'. Returning null", objectTypeName, providerType.DisplayName, providerType.Guid);
                }
                return null;
            }

            if(type == null)
            {
                if(Log.Warn())
                {
                    Log.Warn("Attempting to get {0} from factory but providerType.{0}Type is null. ProviderType.DisplayName = '{1}', ProviderType.Guid = '{2}'. Returning null", objectTypeName, providerType.DisplayName, providerType.Guid);
                }
                return null;
            }

            // Try to create the options object, returning null if it doesn't match desired type
            try
            {
                // The type needs a public parameterless constructor; construction errors are
                // logged and give null.
                object options = Activator.CreateInstance(type);
                return (options is T) ? (T)options : null;
            }
            catch (Exception ex)
            {
                if (Log.Error())
                {
                    Log.Error(String.Format("Exception caught while trying to create {0} from provider {1}", objectTypeName, providerType.DisplayName), ex);
                }
                return null;
            }
        }
        #endregion

        #region Private fields
        /// <summary>
        /// This Dictionary serves as a mapping between a provider unique identifier (Guid)
        /// and its corresponding <see cref="Type"/> for initializing 
        /// and instantiation
        /// against the classes that implement <see cref="IProvider"/>
        /// </summary>
        private readonly static Dictionary<Guid, Type> m_guidsToTypes;
        #endregion
    }
}
