using System.Linq;
using System.Xml;

namespace Galvitix.Core.Utils
{
    internal static class XmlUtil
    {
        /// <summary>
        /// Removes the characters that XML 1.0 doesn't allow, which would make a parser throw.
        /// </summary>
        public static string SanitizeXmlString(string xml)
        {
            if (xml == null)
            {
                return null;
            }

            return new string(xml.Where(XmlConvert.IsXmlChar).ToArray());
        }
    }
}
