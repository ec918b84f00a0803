/*
 * Downloads the body of a fixed iStockphoto search page as text and picks out its photo records
 * with regular expressions. Each record found is handed to LitJson's JsonMapper to be read as an
 * iStockPhoto. Records that fail to parse are logged as warnings and skipped, so one bad record
 * does not stop the rest.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.IO;
using LitJson;
using Galvitix.Core.Logging;

namespace Galvitix.Core.Providers.iStock.Impl
{
    internal class iStockApi
    {
        /// <summary>
        /// Matches a quoted name made of letters, digits and underscores, followed by a brace
        /// block. Because [^}]* stops at the first closing brace, "p1":{"Id":5} yields {"Id":5},
        /// but an object holding a nested object is cut short.
        /// </summary>
        private readonly Regex m_photoRegex = new Regex("\"[a-zA-Z0-9_]*\":(?<photo>{[^}]*})");
        private readonly Regex m_photoImgsrcRegex = new Regex("\"ImgSRC\":\"(?<ImgSRC>[^\"]*)\"");

        private const string PHOTO_REGEX = "\"[a-zA-Z0-9_]*\":(?<photo>{[^}]*})";
        private const string PHOTO_IMGSRC_REGEX = "\"ImgSRC\":\"(?<ImgSRC>[^\"]*)\"";

        public iStockSearchResult Search(iStockApiSearchOptions searchOptions)
        {
            string temp = "http://www.istockphoto.com/file_search.php?action=Browse&Cache=b679531aeb13557d33ba004dec0bd43d&page=1";


            string jsonString;
            iStockSearchResult results = new iStockSearchResult();
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(temp);
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                using (Stream dataStream = response.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(dataStream))
                    {
                        jsonString = sr.ReadToEnd();
                    }
                }
            }

            m_photoImgsrcRegex.Matches(jsonString);

            MatchCollection photoMatches = m_photoRegex.Matches(jsonString);
            foreach (Match match in photoMatches)
            {
                try
                {
                    string photoString = match.Groups["photo"].Value;
                    JsonMapper.ToObject<iStockPhoto>(photoString);
                }
                catch (Exception ex)
                {
                    Log.Warn(ex);
                }
            }

            return results;
        }
    }
}
