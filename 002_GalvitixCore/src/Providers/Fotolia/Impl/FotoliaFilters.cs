/*
 * Collects the filter choices for a search and turns them into an XML-RPC struct for the service.
 * ToXmlRpcStruct adds one key per active filter: each chosen content type, or the all key when
 * none is chosen, each flag that is true, each chosen licence, and the orientation when it is not
 * All. Content, flag and licence keys carry the value 1, while orientation carries a text value.
 * The constructor starts every filter off, with empty lists and All orientation.
 */
using System.Collections.Generic;
using CookComputing.XmlRpc;

namespace Galvitix.Core.Providers.Fotolia.Impl
{
    internal class FotoliaFilters
    {
        public bool IsOffensive { get; set; }
        public bool IsIsolated { get; set; }
        public bool IsPanoramic { get; set; }
        public List<FotoliaLicense> Licenses { get; set; }
        public FotoliaOrientation Orientation { get; set; }
        /// <summary>
        /// Both lists are settable, and ToXmlRpcStruct reads Count on them, so a null list makes it
        /// throw.
        /// </summary>
        public List<FotoliaContentType> ContentType { get; set; }

        public FotoliaFilters()
        {
            ContentType = new List<FotoliaContentType>();
            IsOffensive = false;
            IsIsolated = false;
            IsPanoramic = false;
            Licenses = new List<FotoliaLicense>();
            Orientation = FotoliaOrientation.All;
        }

        /// <summary>
        /// Convert this structure to API struct, so we can send to service
        /// </summary>
        /// <returns></returns>
        public XmlRpcStruct ToXmlRpcStruct()
        {
            // XmlRpcStruct is a Hashtable, whose Add throws on a repeated key; each key below sits
            // behind its own check, so duplicates in the lists still add that key only once.
            XmlRpcStruct filters = new XmlRpcStruct();

            // Content type filter
            if (ContentType.Count == 0)
            {
                // No content type filter, so search ALL
                filters.Add("content_type:all", 1);
            }
            else
            {
                // Example: ContentType {Photo, Vector} adds content_type:photo and
                // content_type:vector, each with value 1; illustration and the all key are left
                // out.
                if (ContentType.Contains(FotoliaContentType.Photo))
                {
                    filters.Add("content_type:photo", 1);
                }
                if (ContentType.Contains(FotoliaContentType.Illustration))
                {
                    filters.Add("content_type:illustration", 1);
                }
                if (ContentType.Contains(FotoliaContentType.Vector))
                {
                    filters.Add("content_type:vector", 1);
                }
            }

            // Offensive filter
            if (IsOffensive)
            {
                // Flags are added only when true; false sends nothing rather than an off value.
                filters.Add("offensive:2", 1);
            }

            // Isolated filter
            if (IsIsolated)
            {
                filters.Add("isolated:on", 1);
            }

            // Panoramic filter
            if (IsPanoramic)
            {
                filters.Add("panoramic:on", 1);
            }

            // Licenses filter
            if (Licenses.Count > 0)
            {
                // An empty licence list adds no licence keys, unlike content type, which then
                // falls back to the all key.
                if (Licenses.Contains(FotoliaLicense.XS))
                {
                    filters.Add("license_XS:on", 1);
                }
                if (Licenses.Contains(FotoliaLicense.S))
                {
                    filters.Add("license_S:on", 1);
                }
                if (Licenses.Contains(FotoliaLicense.M))
                {
                    filters.Add("license_M:on", 1);
                }
                if (Licenses.Contains(FotoliaLicense.L))
                {
                    filters.Add("license_L:on", 1);
                }
                if (Licenses.Contains(FotoliaLicense.XL))
                {
                    filters.Add("license_XL:on", 1);
                }
                if (Licenses.Contains(FotoliaLicense.XXL))
                {
                    filters.Add("license_XXL:on", 1);
                }
                if (Licenses.Contains(FotoliaLicense.XXXL))
                {
                    filters.Add("license_XXXL:on", 1);
                }
                if (Licenses.Contains(FotoliaLicense.X))
                {
                    filters.Add("license_X:on", 1);
                }
                if (Licenses.Contains(FotoliaLicense.E))
                {
                    filters.Add("license_E:on", 1);
                }
            }

            // Orientation filter
            if (Orientation != FotoliaOrientation.All)
            {
                // Determine correct string representation
                string val;
                // All is excluded above, so the default branch is reached only by values other
                // than Horizontal and Vertical, and it sends "all".
                switch (Orientation)
                {
                    case FotoliaOrientation.Horizontal:
                        val = "horizontal";
                        break;
                    case FotoliaOrientation.Vertical:
                        val = "vertical";
                        break;
                    default:
                        val = "all";
                        break;
                }
                // Example: Vertical gives orientation = "vertical", while the default All adds no
                // orientation key.
                filters.Add("orientation", val);
            }

            return filters;
        }
    }
}
