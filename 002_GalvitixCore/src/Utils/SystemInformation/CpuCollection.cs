/*
 * Queries each processor's name, device ID and clock speed, and stores one Cpu per result row in
 * the array the base sized.
 */
#region Using Directives

using System.Management;

#endregion

namespace Galvitix.Core.Utils.SystemInformation
{
    internal class CpuCollection : CollectionBase<Cpu>
    {
        private const string QUERY = "select Name,DeviceID,CurrentClockSpeed from Win32_Processor";

        public CpuCollection() : base(QUERY)
        {
            // With no result collection, the array is left as the base created it.
            if (this.SystemInfoProvider.ManagementObjectCollection == null)
            {
                return;
            }
            // The index runs over the same collection whose Count sized the array, so each row
            // lands in its own slot.
            int i = 0;
            foreach (ManagementObject mo in this.SystemInfoProvider.ManagementObjectCollection)
            {
                string name = this.SystemInfoProvider.GetStringProperty(mo, "Name");
                string deviceId = this.SystemInfoProvider.GetStringProperty(mo, "DeviceID");
                int currentClockSpeed = this.SystemInfoProvider.GetIntegerProperty(mo, "CurrentClockSpeed");

                this.Collection[i] = new Cpu(name, deviceId, currentClockSpeed);
                i++;
            }
        }
    }
}
