/*
 * Calls a 123rf REST service over HTTP and turns its XML replies into result objects. Both methods
 * build the request URL from one format string: a method name, the API key, then a query string.
 * Each blocks on the response and loads it into an XmlDocument with no resolver before reading
 * nodes under rsp. Search maps each image element to an OneTwoThreeRfImage that carries the
 * affiliate code. GetLicenses maps each size element with a known label to its width, height and
 * price. Network and parse exceptions are not caught here and reach the caller.
 */
using System;
using System.Xml;
using System.IO;
using System.Net;
using System.Collections.Generic;

namespace Galvitix.Core.Providers.OneTwoThreeRf.Impl
{   
    /// <summary>
    /// Holds only the API key and affiliate code given at construction; each call makes its own
    /// request and document.
    /// </summary>
    internal class OneTwoThreeRfApi
    {
        private const string SEARCH_METHOD_NAME = "123rf.images.search";
        private const string GET_DOWNLOAD_SIZES_METHOD_NAME = "123rf.images.getDownloadSizes.V2";
        /// <summary>
        /// Placeholder {2} receives query-string text exactly as given; this class does not escape
        /// it.
        /// </summary>
        private const string SEARCH_REQUEST_URI_FORMAT = "http://api.123rf.com/rest/?method={0}&apikey={1}&{2}";

        private readonly string m_apiKey;
        private readonly string m_affiliateCode;

        public OneTwoThreeRfApi(string apiKey, string affiliateCode)
        {
            this.m_apiKey = apiKey;
            this.m_affiliateCode = affiliateCode;
        }

        /// <summary>
        /// Searches for the requested specified query
        /// </summary>
        public OneTwoThreeRfSearchResult Search(OneTwoThreeRfApiSearchOptions searchOptions)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the parser does not fetch external DTDs or entities referenced by
            // the reply.
            doc.XmlResolver = null;
            OneTwoThreeRfSearchResult returnResult = new OneTwoThreeRfSearchResult();

            //Get XML result from web service
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(
                string.Format(SEARCH_REQUEST_URI_FORMAT, SEARCH_METHOD_NAME, m_apiKey, searchOptions));

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream s = response.GetResponseStream())
                {
                    doc.Load(s);
                }
            }

            //Create appropriate content
            XmlNode results = doc.SelectSingleNode("//rsp/images");

            // TotalResults is set only when the total attribute exists and parses as an int;
            // otherwise it keeps its initial value.
            if (results != null && results.Attributes["total"] != null)
            {
                string itemsFoundString = results.Attributes["total"].Value;
                int itemsFoundInt;
                if (Int32.TryParse(itemsFoundString, out itemsFoundInt))
                {
                    returnResult.TotalResults = itemsFoundInt;
                }
            }

            XmlNodeList nodeList = doc.SelectNodes("//rsp/images/image");

            if (nodeList == null)
            {
                return returnResult;
            }

            //For every picture result
            foreach (XmlNode node in nodeList)
            {
                // Each image gets the affiliate code, so the code travels with every result.
                OneTwoThreeRfImage img = new OneTwoThreeRfImage(this.m_affiliateCode);

                //Id
                if (node.Attributes["id"] != null)
                {
                    string id = node.Attributes["id"].Value;
                    int idInt;
                    // A non-numeric id leaves Id at its default, and the image is still added.
                    if (Int32.TryParse(id, out idInt))
                    {
                        img.Id = idInt;
                    }
                }

                //Contributor id
                if (node.Attributes["contributorid"] != null)
                {
                    img.ContributorId = node.Attributes["contributorid"].Value;
                }

                //Folder
                if (node.Attributes["folder"] != null)
                {
                    img.Folder = node.Attributes["folder"].Value;
                }

                //Filename
                if (node.Attributes["filename"] != null)
                {
                    img.FileName = node.Attributes["filename"].Value;
                }

                //Description
                if (node.Attributes["description"] != null)
                {
                    img.Description = node.Attributes["description"].Value;
                }

                // Images are added in document order, even when some attributes are missing.
                returnResult.Images.Add(img);
            }

            return returnResult;
        }

        public Dictionary<OneTwoThreeRfLicense, OneTwoThreeRfLicenseDetails> GetLicenses(int imageId)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            Dictionary<OneTwoThreeRfLicense, OneTwoThreeRfLicenseDetails> returnResult = new Dictionary<OneTwoThreeRfLicense, OneTwoThreeRfLicenseDetails>();

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format(SEARCH_REQUEST_URI_FORMAT,
                    GET_DOWNLOAD_SIZES_METHOD_NAME,
                    m_apiKey, "imageid=" + imageId));

            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream s = response.GetResponseStream())
                {
                    doc.Load(s);
                }
            }

            XmlNodeList sizes = doc.SelectNodes("//rsp/sizes/size");

            if (sizes == null)
            {
                return returnResult;
            }

            foreach (XmlNode node in sizes)
            {
                OneTwoThreeRfLicenseDetails detailes = new OneTwoThreeRfLicenseDetails();
                if (node.Attributes["width"] != null)
                {
                    // "scale to any size" is stored as Int32.MaxValue to mean no size limit. Any
                    // other text goes to Int32.Parse, which throws on non-numeric text and ends
                    // the whole call.
                    if (node.Attributes["width"].Value == "scale to any size")
                        detailes.Width = Int32.MaxValue;
                    else
                        detailes.Width = Int32.Parse(node.Attributes["width"].Value);
                }
                if (node.Attributes["height"] != null)
                {
                    if (node.Attributes["height"].Value == "scale to any size")
                        detailes.Height = Int32.MaxValue;
                    else
                        detailes.Height = Int32.Parse(node.Attributes["height"].Value);
                }
                if (node.Attributes["price"] != null)
                {
                    // The price must be an integer string; any other text throws FormatException.
                    detailes.Price = Int32.Parse(node.Attributes["price"].Value);
                }

                string license = null;

                OneTwoThreeRfLicense? oneTwoThreeLicense = null;

                if (node.Attributes["label"] != null)
                {
                    license = node.Attributes["label"].Value;
                }

                // Matching is exact and case-sensitive. A label not listed here, or a missing
                // label, which leaves license null, matches no case, so that size is skipped.
                switch (license)
                {
                    case "blog":
                        oneTwoThreeLicense = OneTwoThreeRfLicense.Blog;
                        break;
                    case "low":
                        oneTwoThreeLicense = OneTwoThreeRfLicense.Low;
                        break;
                    case "print":
                        oneTwoThreeLicense = OneTwoThreeRfLicense.Print;
                        break;
                    case "ultrahigh":
                        oneTwoThreeLicense = OneTwoThreeRfLicense.UltraHigh;
                        break;
                    case "megahigh":
                        oneTwoThreeLicense = OneTwoThreeRfLicense.MegaHigh;
                        break;
                    case "ultrahighxl":
                        oneTwoThreeLicense = OneTwoThreeRfLicense.UltraHighX1;
                        break;
                    case "POEL":
                        oneTwoThreeLicense = OneTwoThreeRfLicense.Poel;
                        break;
                    case "EOEL":
                        oneTwoThreeLicense = OneTwoThreeRfLicense.Eoel;
                        break;
                    case "CEL":
                        oneTwoThreeLicense = OneTwoThreeRfLicense.Cel;
                        break;
                }

                if (oneTwoThreeLicense.HasValue)
                {
                    // Dictionary.Add throws ArgumentException if two size elements carry the same
                    // label.
                    returnResult.Add(oneTwoThreeLicense.Value, detailes);
                }
            }

            return returnResult;
        }
    }
}
