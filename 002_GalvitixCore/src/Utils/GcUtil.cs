namespace Galvitix.Core.Utils
{
    using System;
    using System.Configuration;
    using System.Diagnostics;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Garbage Collection utility.
    /// </summary>
    internal static class GcUtil
    {
        [DllImport("kernel32.dll")]
        private static extern bool SetProcessWorkingSetSize(
            IntPtr proc,
            Int32 min,
            Int32 max);

        /// <summary>
        /// Trims the working set of the current process.
        /// </summary>
        public static void Gc()
        {
            // The check avoids building the log call when info logging is off.
            if (Logging.Log.Info())
            {
                Logging.Log.Info("Setting working size to 0");
            }

            // Passing -1 for both sizes asks Windows to trim as many pages as possible from the
            // working set; memory is paged back in on demand, so this lowers the reported
            // footprint, not the total allocation.
            SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, -1, -1);
        }
    }
}
