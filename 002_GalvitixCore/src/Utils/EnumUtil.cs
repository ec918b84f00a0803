/*
 * Caches the name of each enum value under a lock so repeated calls reuse one string. Keys compare
 * by enum type and value, so the same number in different enum types gets separate entries.
 */
using System;
using System.Collections.Generic;

namespace Galvitix.Core.Utils {
	internal static class EnumUtil {
		private static readonly object m_lock = new object();
		private static readonly Dictionary<Enum, string> m_enums = new Dictionary<Enum, string>();

		public static string EnumToString(this Enum value) {
			string result;
			lock (m_lock) {
				if (!m_enums.ContainsKey(value)) m_enums.Add(value, value.ToString());
				result = m_enums[value];
			}
			return result;
		}

		public static string EnumToLowerString(Enum value) {
			// ToLower here uses the current culture.
			return EnumToString(value).ToLower();
		}
	}
}
