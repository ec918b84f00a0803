/*
 * Shows the general options dialog filled from AppSettings.General. If the dialog returns 0, the
 * edited values are written back and the current user's Run registry entry is added or removed.
 * Cache size and proxy port are corrected on the way in, and the default web proxy is then applied
 * again. Any other dialog result leaves settings, registry and proxy unchanged.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Client.Controls.Options;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Controllers.Controls.Options
{
    class OptionsController
    {
        /// <summary>
        /// Commands under this current-user key are started by Windows at logon; RUN_VALUE_NAME
        /// names this application's entry there.
        /// </summary>
        private const string RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string RUN_VALUE_NAME = "Plusimage";
        private const string RUN_COMMAND_FORMAT = "\"{0}\" -startup";
        private const string APPLICATION_FILE_NAME = "Plusimage.exe";

        public void Show()
        {
            var control = new GeneralControl()
                              {
                                  AutoStartOnWindowsLoad = AppSettings.General.RunOnWindowsLogOn,
                                  AutoDownloadUpdates = AppSettings.General.AutoDownloadUpdate,
                                  LimitCacheSize = AppSettings.General.LimitCacheSize,
                                  CacheSize = AppSettings.General.CacheSize,
                                  UseProxyServer = AppSettings.General.UseProxyServer,
                                  ProxyAddress = AppSettings.General.ProxyAddress,
                                  ProxyPort = AppSettings.General.ProxyPort
                              };
            var messageBox = new MessageBox(control, "options", MessageBoxButton.OkCancel, "OK", "Cancel");
            // Other controls are masked only while the modal box is shown. The box is disposed
            // before the result is used.
            messageBox.MaskOtherControls();
            var result = messageBox.Show();
            messageBox.UnmaskOtherControls();
            messageBox.Dispose();

            // Any result other than 0 returns before any setting, registry value or proxy is
            // touched.
            if (result != 0)
            {
                return;
            }

            AppSettings.General.RunOnWindowsLogOn = control.AutoStartOnWindowsLoad;
            // Windows starts the installed executable, not the shadow copy, at log on.
            using (RegistryKey run = Registry.CurrentUser.CreateSubKey(RUN_KEY))
            {
                if (control.AutoStartOnWindowsLoad)
                {
                    // For a base directory C:\App\ this stores "C:\App\Plusimage.exe" -startup
                    // with the quotes. The quotes keep a path that contains spaces as one
                    // argument.
                    run.SetValue(RUN_VALUE_NAME, string.Format(RUN_COMMAND_FORMAT, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, APPLICATION_FILE_NAME)));
                }
                else
                {
                    // Passing false means no exception is thrown when the value is already absent.
                    run.DeleteValue(RUN_VALUE_NAME, false);
                }
            }
            AppSettings.General.AutoDownloadUpdate = control.AutoDownloadUpdates;
            AppSettings.General.LimitCacheSize = control.LimitCacheSize;
            // Values below 10 are raised to 10, so an entry of 5 is saved as 10 while 250 is saved
            // as is.
            AppSettings.General.CacheSize = control.CacheSize < 10 ? 10 : control.CacheSize;
            AppSettings.General.UseProxyServer = control.UseProxyServer;
            AppSettings.General.ProxyAddress = control.ProxyAddress;
            // Ports outside 0 to 65535 fall back to 80, so 70000 becomes 80 and 8080 is kept.
            if (control.ProxyPort < 0 || control.ProxyPort > UInt16.MaxValue)
            {
                AppSettings.General.ProxyPort = 80;
            }
            else
            {
                AppSettings.General.ProxyPort = control.ProxyPort;
            }

            // Called only after every proxy setting above has been saved.
            WebUtil.SetDefaultWebProxy();
        }
    }
}
