/*
 * Exposes system details. One CPU collection and one video controller collection are created once
 * when the class initializes and shared by all callers, while the OS and CLR version strings are
 * read from Environment on each access.
 */
using System;

namespace Galvitix.Core.Utils.SystemInformation
{
    static class SystemInfo
    {
        private static readonly CpuCollection m_cpus = new CpuCollection();
        private static readonly VideoControllerCollection m_videoControllers = new VideoControllerCollection();

        public static CpuCollection Cpus
        {
            get
            {
                return m_cpus;
            }
        }

        public static VideoControllerCollection VideoControllers
        {
            get
            {
                return m_videoControllers;
            }
        }

        public static string OsVersion
        {
            get
            {
                return Environment.OSVersion.VersionString;
            }
        }

        public static string ClrVersion
        {
            get
            {
                // Version of the common language runtime running the process, formatted by
                // Version.ToString.
                return Environment.Version.ToString();
            }
        }
    }
}
