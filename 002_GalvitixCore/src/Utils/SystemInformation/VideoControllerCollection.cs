/*
 * Reads the video adapters from WMI. The base class runs QUERY and exposes the results through
 * SystemInfoProvider. The constructor then copies each returned management object, in the order
 * WMI enumerates them, into Collection as a VideoController built from four properties read by
 * name.
 */
#region Using Directives

using System.Management;

#endregion

namespace Galvitix.Core.Utils.SystemInformation
{
    internal class VideoControllerCollection : CollectionBase<VideoController>
    {
        /// <summary>
        /// Fetches only the four columns that are read below.
        /// </summary>
        private const string QUERY = "select Name,VideoModeDescription,AdapterRAM,CurrentRefreshRate from Win32_VideoController";

        public VideoControllerCollection() : base(QUERY)
        {
            // The empty-provider fallback path leaves a zero-length array; this returns before
            // enumerating it.
            if (this.SystemInfoProvider.ManagementObjectCollection == null)
            {
                return;
            }
            // i counts the results copied so far. Collection must already have a slot for every
            // result, or the assignment throws IndexOutOfRangeException.
            int i = 0;
            foreach (ManagementObject mo in this.SystemInfoProvider.ManagementObjectCollection)
            {
                string name = this.SystemInfoProvider.GetStringProperty(mo, "Name");
                string videoModeDescription = this.SystemInfoProvider.GetStringProperty(mo, "VideoModeDescription");
                int adapterRam = this.SystemInfoProvider.GetIntegerProperty(mo, "AdapterRAM");
                int currentRefreshRate = this.SystemInfoProvider.GetIntegerProperty(mo, "CurrentRefreshRate");

                this.Collection[i] = new VideoController(name, videoModeDescription, adapterRam, currentRefreshRate);
                i++;
            }
        }
    }
}
