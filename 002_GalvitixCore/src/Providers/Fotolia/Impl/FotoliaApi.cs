/*
 * Wraps the Fotolia XML-RPC service behind typed methods: each public method calls one operation
 * on an IFotolia proxy with the stored API key and copies fields from the returned XmlRpcStruct
 * values into result objects. Apart from Search, every call catches and logs any exception and
 * carries on with an empty struct or array, so callers receive objects with default fields or
 * empty arrays rather than an error. Fields are copied only when their key is present and, for
 * numbers, only when the text parses as an int. Colors and both kinds of categories are fetched
 * recursively, with one extra request per parent item to load its children.
 */
namespace Galvitix.Core.Providers.Fotolia.Impl
{
    using System;
    using System.Collections;

    using CookComputing.XmlRpc;

    using Galvitix.Core.Logging;
    using Galvitix.Core.Utils;

    internal class FotoliaApi
    {
        private readonly string m_apiKey;

        /// <summary>
        /// XML-RPC.NET builds a client proxy for IFotolia when the object is constructed, so each
        /// FotoliaApi instance gets its own proxy.
        /// </summary>
        private readonly IFotolia m_fotolia = XmlRpcProxyGen.Create<IFotolia>();

        public FotoliaApi(string apiKey)
        {
            m_apiKey = apiKey;
        }

        public FotoliaSearchResult Search(FotoliaApiSearchOptions searchOptions)
        {
            // Unlike the other methods, exceptions from this service call are not caught here and
            // reach the caller.
            object results = m_fotolia.Search(m_apiKey, searchOptions.ToXmlRpcStruct());

            FotoliaSearchResult searchResult = new FotoliaSearchResult();
            if (results == null || results.ToString() == string.Empty)
            {
                return searchResult; // no results
            }

            // A response that is not a struct is also treated as having no results.
            XmlRpcStruct rpcResults = results as XmlRpcStruct;
            if (rpcResults == null)
            {
                return searchResult;
            }

            // Besides one entry per photo, the struct carries nb_results and navigation_links, so
            // more than two entries means photos are present; for example, a count of 5 gives an
            // array of 3 photos.
            if (rpcResults.Count > 2)
            {
                searchResult.Photos = new FotoliaPhoto[rpcResults.Count - 2];

                int i = 0;
                // Entries are matched by key text; every key other than the two special ones is
                // taken as a photo and stored in the next slot, so the array order follows the
                // struct's enumeration order.
                foreach (DictionaryEntry result in rpcResults)
                {
                    if (result.Key.ToString() == "nb_results")
                    {
                        // int.Parse throws if nb_results is not a valid integer, and that
                        // exception is not caught here.
                        searchResult.TotalResults = int.Parse(result.Value.ToString());
                    }
                    else if (result.Key.ToString() == "navigation_links")
                    {
                        // Do nothing
                    }
                    else
                    {
                        searchResult.Photos[i] = new FotoliaPhoto(result.Value as Hashtable);
                        i++;
                    }
                }
            }
            else
            {
                // With two or fewer entries only the total is read; Photos is not assigned in this
                // branch.
                searchResult.TotalResults = int.Parse(rpcResults["nb_results"].ToString());
            }

            return searchResult;
        }

        public FotoliaSizeDetails GetMediaCompDetails(int mediaId)
        {
            // Starts as an empty struct so that, if the call throws, every key check below fails
            // and the method returns details with default values.
            XmlRpcStruct results = new XmlRpcStruct();
            try
            {
                results = m_fotolia.GetMediaComp(m_apiKey, mediaId);
            }
            catch (Exception exception)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught while trying to get comp image for media id '{0}' from fotolia", mediaId), exception);
                }
            }

            FotoliaSizeDetails details = new FotoliaSizeDetails();

            int intVal;
            // intVal is reused for width and height; each is assigned only when its key exists and
            // its text parses, otherwise the field keeps its default.
            if (results.ContainsKey("width") && int.TryParse(results["width"].ToString(), out intVal))
            {
                details.Width = intVal;
            }

            if (results.ContainsKey("height") && int.TryParse(results["height"].ToString(), out intVal))
            {
                details.Height = intVal;
            }

            if (results.ContainsKey("url"))
            {
                details.Url = results["url"].ToString();
            }

            return details;
        }

        public FotoliaPhotoDetails GetMediaData(int mediaId)
        {
            XmlRpcStruct results = new XmlRpcStruct();
            try
            {
                results = m_fotolia.GetMediaData(m_apiKey, mediaId, 400, 2);
            }
            catch (Exception exception)
            {
                if (Log.Error())
                {
                    Log.Error(string.Format("Exception caught while trying to get data for media id '{0}' from fotolia", mediaId), exception);
                }
            }

            // The struct is handed to FotoliaPhotoDetails unchanged; after a failed call it is an
            // empty struct.
            FotoliaPhotoDetails details = new FotoliaPhotoDetails(results);

            return details;
        }

        public FotoliaCountry[] GetCountries()
        {
            // An empty array by default, so a failed call returns an empty country array rather
            // than null.
            XmlRpcStruct[] countries = new XmlRpcStruct[0];
            try
            {
                countries = m_fotolia.GetCountries(m_apiKey);
            }
            catch (Exception exception)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to get countries from fotolia", exception);
                }
            }

            // One country per returned struct, in the same order; a missing or non-numeric id
            // leaves Id at its default.
            FotoliaCountry[] retVal = new FotoliaCountry[countries.Length];
            for (int i = 0; i < countries.Length; i++)
            {
                retVal[i] = new FotoliaCountry();

                int temp;
                if (countries[i].ContainsKey("id") && int.TryParse(countries[i]["id"].ToString(), out temp))
                {
                    retVal[i].Id = temp;
                }

                if (countries[i].ContainsKey("name"))
                {
                    retVal[i].Name = countries[i]["name"].ToString();
                }
            }

            return retVal;
        }

        public FotoliaColor[] GetColors()
        {
            XmlRpcStruct temp = new XmlRpcStruct();
            try
            {
                temp = m_fotolia.GetColors(m_apiKey);
            }
            catch (Exception exception) 
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to get colors from fotolia", exception);
                }
            }

            // Passing tier 0 marks the top-level list; a failed call leaves an empty struct, which
            // yields an empty array.
            return GetColors(temp, 0);
        }

        /// <summary>
        /// tier counts nesting depth and is incremented on entry, so the public call's 0 becomes 1
        /// here and a sub-color list is read at 2.
        /// </summary>
        private FotoliaColor[] GetColors(XmlRpcStruct colors, int tier)
        {
            tier++;

            // The list may arrive wrapped under a colors key; it is unwrapped, and a value that is
            // not a struct becomes null and gives an empty array below.
            if (colors.ContainsKey("colors"))
            {
                colors = colors["colors"] as XmlRpcStruct;
            }

            if (colors == null)
            {
                return new FotoliaColor[0];
            }

            int counter = 0;
            // Sized by the number of entries, and each entry value is cast to XmlRpcStruct as it
            // is read.
            FotoliaColor[] retVal = new FotoliaColor[colors.Count];
            foreach (XmlRpcStruct colorObj in colors.Values)
            {
                FotoliaColor color = new FotoliaColor();

                int tempInt;
                if (colorObj.ContainsKey("id") && int.TryParse(colorObj["id"].ToString(), out tempInt))
                {
                    color.Id = tempInt;
                }

                if (colorObj.ContainsKey("name"))
                {
                    color.Code = colorObj["name"].ToString();
                }

                // Tier is 1 for top-level colors, so each one triggers a request for its sub
                // colors by id; those are read at tier 2 and get no further request. Example: 3
                // top-level colors cost 1 + 3 service requests in total. A failed sub-color
                // request leaves an empty struct, giving an empty SubColors array.
                if (tier < 2)
                {
                    XmlRpcStruct temp = new XmlRpcStruct();
                    try
                    {
                        temp = m_fotolia.GetColors(m_apiKey, color.Id);
                    }
                    catch (Exception exception)
                    {
                        if (Log.Error())
                        {
                            Log.Error(string.Format("Exception caught while trying to get sub colors for fotolia color '{0}'", color.Id), exception);
                        }
                    }
                    color.SubColors = GetColors(temp, tier);
                }

                retVal[counter] = color;
                counter++;
            }

            return retVal;
        }

        public FotoliaCategory[] GetRepresentativeCategories()
        {
            XmlRpcStruct temp = new XmlRpcStruct();
            try
            {
                temp = m_fotolia.GetRepresentativeCategories(m_apiKey);
            }
            catch (Exception exception)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to get representative categories from fotolia", exception);
                }
            }

            return GetRepresentativeCategories(temp);
        }

        /// <summary>
        /// Builds one category per struct value and recurses into any category whose
        /// nb_sub_categories is above zero; depth is bounded only by what the service reports, with
        /// no tier limit as there is for colors.
        /// </summary>
        private FotoliaCategory[] GetRepresentativeCategories(XmlRpcStruct categories)
        {
            int counter = 0;
            FotoliaCategory[] retVal = new FotoliaCategory[categories.Count];
            foreach (XmlRpcStruct categoryObj in categories.Values)
            {
                FotoliaCategory category = new FotoliaCategory();

                int tempInt;
                if (categoryObj.ContainsKey("id") && int.TryParse(categoryObj["id"].ToString(), out tempInt))
                {
                    category.Id = tempInt;
                }

                if (categoryObj.ContainsKey("name"))
                {
                    // Names are HTML-decoded, so "&amp;" becomes "&".
                    category.Name = HttpUtility.HtmlDecode(categoryObj["name"].ToString());
                }

                if (categoryObj.ContainsKey("nb_sub_categories") && int.TryParse(categoryObj["nb_sub_categories"].ToString(), out tempInt))
                {
                    category.SubCategoriesCount = tempInt;
                }

                // SubCategoriesCount comes from the service and is kept even if the nested request
                // fails, so it can differ from SubCategories.Length, which is 0 after a failure.
                if (category.SubCategoriesCount > 0)
                {
                    XmlRpcStruct temp = new XmlRpcStruct();
                    try
                    {
                        temp = m_fotolia.GetRepresentativeCategories(m_apiKey, 2, category.Id);
                    }
                    catch (Exception exception)
                    {
                        if (Log.Error())
                        {
                            Log.Error(string.Format("Exception caught while trying to get sub caregories for fotolia representative category '{0}'", category.Id), exception);
                        }
                    }
                    // The returned children are converted by a recursive call to this same method,
                    // which may fetch their children in turn.
                    category.SubCategories = GetRepresentativeCategories(temp);
                }

                retVal[counter] = category;
                counter++;
            }

            return retVal;
        }

        public FotoliaCategory[] GetConceptualCategories()
        {
            XmlRpcStruct temp = new XmlRpcStruct();
            try
            {
                temp = m_fotolia.GetConceptualCategories(m_apiKey);
            }
            catch (Exception exception)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to get conceptual categories from fotolia", exception);
                }
            }

            return GetConceptualCategories(temp);
        }

        /// <summary>
        /// Same walk as for representative categories, but using the conceptual-category service
        /// calls for both the top level and each child level.
        /// </summary>
        private FotoliaCategory[] GetConceptualCategories(XmlRpcStruct categories)
        {
            int counter = 0;
            FotoliaCategory[] retVal = new FotoliaCategory[categories.Count];
            foreach (XmlRpcStruct categoryObj in categories.Values)
            {
                FotoliaCategory category = new FotoliaCategory();

                int tempInt;
                if (categoryObj.ContainsKey("id") && int.TryParse(categoryObj["id"].ToString(), out tempInt))
                {
                    category.Id = tempInt;
                }

                if (categoryObj.ContainsKey("name"))
                {
                    category.Name = HttpUtility.HtmlDecode(categoryObj["name"].ToString());
                }

                if (categoryObj.ContainsKey("nb_sub_categories") && int.TryParse(categoryObj["nb_sub_categories"].ToString(), out tempInt))
                {
                    category.SubCategoriesCount = tempInt;
                }

                if (category.SubCategoriesCount > 0)
                {
                    XmlRpcStruct temp = new XmlRpcStruct();
                    try
                    {
                        temp = m_fotolia.GetConceptualCategories(m_apiKey, 2, category.Id);
                    }
                    catch (Exception exception)
                    {
                        if (Log.Error())
                        {
                            Log.Error(string.Format("Exception caught while trying to get sub caregories for fotolia conceptual category '{0}'", category.Id), exception);
                        }
                    }
                    category.SubCategories = GetConceptualCategories(temp);
                }

                retVal[counter] = category;
                counter++;
            }

            return retVal;
        }

        public FotoliaGallery[] GetGalleries()
        {
            // Empty by default, so a failed call yields an empty gallery array.
            XmlRpcStruct[] galleries = new XmlRpcStruct[0];
            try
            {
                galleries = m_fotolia.GetGalleries(m_apiKey);
            }
            catch (Exception exception)
            {
                if (Log.Error())
                {
                    Log.Error("Exception caught while trying to get galleries from fotolia", exception);
                }
            }

            FotoliaGallery[] retVal = new FotoliaGallery[galleries.Length];
            for (int i = 0; i < galleries.Length; i++)
            {
                retVal[i] = new FotoliaGallery();

                if (galleries[i].ContainsKey("id"))
                {
                    // Gallery ids are kept as strings, unlike the numeric ids of countries, colors
                    // and categories.
                    retVal[i].Id = galleries[i]["id"].ToString();
                }

                if (galleries[i].ContainsKey("name"))
                {
                    // Gallery names are HTML-decoded like category names; the thumbnail URL below
                    // is copied as is.
                    retVal[i].Name = HttpUtility.HtmlDecode(galleries[i]["name"].ToString());
                }

                int temp;
                // temp is reused for the media count and the thumbnail size; each field is set
                // only when its key is present and its text parses.
                if (galleries[i].ContainsKey("nb_media") && int.TryParse(galleries[i]["nb_media"].ToString(), out temp))
                {
                    retVal[i].MediaCount = temp;
                }

                if (galleries[i].ContainsKey("thumbnail_url"))
                {
                    retVal[i].ThumbnailUrl = galleries[i]["thumbnail_url"].ToString();
                }

                if (galleries[i].ContainsKey("thumbnail_width") && int.TryParse(galleries[i]["thumbnail_width"].ToString(), out temp))
                {
                    retVal[i].ThumbnailWidth = temp;
                }

                if (galleries[i].ContainsKey("thumbnail_height") && int.TryParse(galleries[i]["thumbnail_height"].ToString(), out temp))
                {
                    retVal[i].ThumbnailHeight = temp;
                }
            }

            return retVal;
        }
    }
}
