/*
 * Extension method that splits a string on a whole, multi-character separator. It first records
 * the start index of each non-overlapping match, scanning left to right, and then cuts the pieces
 * between those indexes. Empty pieces are kept, so n matches always give n + 1 strings.
 */
using System;

namespace Galvitix.Core.Utils
{
    internal static class StringHelper
    {
        public static string[] Split(this string str, string separator)
        {
            int count = 0;
            int startIndex = 0;
            // Matches start at distinct indexes, so Length + 1 slots are enough for any count.
            int[] targetIndexes = new int[str.Length + 1];

            while (startIndex < str.Length)
            {
                int targetIndex = str.IndexOf(separator, startIndex);
                if (targetIndex != -1)
                {
                    targetIndexes[count++] = targetIndex;
                    // Scanning resumes after the whole separator, so matches never overlap.
                    startIndex = targetIndex + separator.Length;
                }
                else
                {
                    startIndex = str.Length;
                }
            }

            string[] retString = new string[count + 1];

            if (count == 0)
            {
                // With no match, the result is the original string as its only element.
                retString[0] = str;
            }
            else
            {
                // "a;sep;b;sep;" with ";sep;" finds indexes 1 and 7 and gives "a", "b" and a
                // trailing "".
                count--;
                retString[0] = str.Substring(0, targetIndexes[0]);

                for (int i = 0; i < count; i++)
                {
                    retString[i + 1] = str.Substring(targetIndexes[i] + separator.Length,
                        targetIndexes[i + 1] - targetIndexes[i] - separator.Length);
                }
                retString[count + 1] = str.Substring(targetIndexes[count] + separator.Length);
            }

            return retString;
        }
    }
}
