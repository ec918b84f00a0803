using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Galvitix.Core.Utils
{
    /// <summary>
    /// String tests and conversions. "Blank" means the empty string, "whitespace" a string of
    /// white-space characters only.
    /// </summary>
    internal static class StringUtil
    {
        public static bool IsNull(this string str)
        {
            return str == null;
        }

        public static bool IsNullOrBlank(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        /// <summary>
        /// False for null, which is neither white space nor blank.
        /// </summary>
        public static bool IsWhitespaceOrBlank(this string str)
        {
            return str != null && str.Trim().Length == 0;
        }

        public static bool IsWhitespaceOrNullOrBlank(this string str)
        {
            return str == null || str.Trim().Length == 0;
        }

        public static bool AreEqualIgnoreCase(this string str, string other)
        {
            return string.Equals(str, other, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsNumeric(char c)
        {
            return char.IsDigit(c);
        }

        /// <summary>
        /// A string of count spaces; empty when count is not positive.
        /// </summary>
        public static string ConvertToSpaces(int count)
        {
            return ConvertToChar(count, ' ');
        }

        /// <summary>
        /// The character repeated count times; empty when count is not positive.
        /// </summary>
        public static string ConvertToChar(int count, char c)
        {
            return count > 0 ? new string(c, count) : string.Empty;
        }

        /// <summary>
        /// The string repeated count times; empty when count is not positive.
        /// </summary>
        public static string ConvertToChar(int count, string str)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                sb.Append(str);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Turns a file name into a title: the extension (up to four letters or digits) is dropped,
        /// and underscores, dashes and dots become spaces, e.g. "red_sunset-2.jpg" gives
        /// "red sunset 2".
        /// </summary>
        public static string FileNameToTitle(this string fileName)
        {
            if (IsWhitespaceOrNullOrBlank(fileName))
            {
                return fileName;
            }

            string title = fileName.Trim();
            string extension = Path.GetExtension(title);
            if (extension.Length > 1 && extension.Length <= 5 && extension.Skip(1).All(char.IsLetterOrDigit))
            {
                title = title.Substring(0, title.Length - extension.Length);
            }

            title = title.Replace('_', ' ').Replace('-', ' ').Replace('.', ' ');
            return string.Join(" ", title.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }
    }
}
