/*
 * Caches the executing assembly's version on first read and returns it, or its string form,
 * afterwards.
 */
#region Using Directives

using System;
using System.Reflection;

#endregion

namespace Galvitix.Core.Utils
{
    internal static class VersionUtil
    {
        private static Version m_version;
        public static Version CurrentVersion
        {
            get
            {
                // There is no lock, so simultaneous first reads may each fetch the version; they
                // store equal values.
                if (m_version == null)
                {
                    m_version = Assembly.GetExecutingAssembly().GetName().Version;
                }
                return m_version;
            }
        }

        public static string CurrentVersionString
        {
            get { return CurrentVersion.ToString(); }
        }
    }
}
