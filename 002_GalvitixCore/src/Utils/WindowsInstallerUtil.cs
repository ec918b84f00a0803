/*
 * Reports an install by looking for an AppDir value under a fixed HKLM vendor key, trying the
 * Wow6432Node path used for 32-bit software first and then the native path.
 */
namespace Galvitix.Core.Utils
{
    using Microsoft.Win32;
            
    using Galvitix.Core.Logging;

    internal static class WindowsInstallerUtil
    {
        public static bool IsProductInstalled(string productCode)
        {
            string dir = null;

            // OpenSubKey returns null when the key is absent, which sends control to the second
            // path.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"software\Wow6432Node\Dalmevo\Plus! Image"))
            {
                if (key != null)
                {
                    dir = (string)key.GetValue("AppDir");
                }
                else
                {
                    RegistryKey key2 = Registry.LocalMachine.OpenSubKey(@"software\\Dalmevo\\Plus! Image");
                    if (key2 != null)
                    {
                        dir = (string)key2.GetValue("AppDir");
                    }
                }

                // Only the presence of AppDir matters; its contents are not checked.
                if (dir != null)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
