/*
 * Turns strings into nullable ints and dates, giving null instead of throwing when parsing fails
 * or the input is null.
 */
namespace Galvitix.Core.Utils
{
    using System;

    internal static class ParseUtil
    {
        public static int? StringToInt(string value)
        {
            int result;
            if (int.TryParse(value, out result))
            {
                return result;
            }
            return null;
        }


        public static DateTime? StringToDateTime(string value)
        {
            DateTime result;
            // The current culture decides day and month order, so the same text can parse
            // differently on another machine.
            if (DateTime.TryParse(value, out result))
            {
                return result;
            }

            return null;
        }
    }
}
