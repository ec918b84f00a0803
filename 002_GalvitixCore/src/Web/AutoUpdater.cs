/*
 * Checks a web service for a newer version, asks the user, downloads the installer and runs it
 * silently, all off the calling thread. CheckForUpdatesAsync fetches the version and shows a
 * dialog on the GUI dispatcher. Accepting the dialog starts UpdateAsync, whose Update checks the
 * version again and begins the download. WebClient_DownloadFileCompleted then installs the update
 * and clears the updates folder. Two flags guarded by m_lock let only one update run at a time and
 * block any further update after one succeeds. Every exit after Update sets m_isUpdating resets
 * the flags through ReleaseLock.
 */
using System;
using System.Drawing;
using Galvitix.Core.Utils;
using System.ComponentModel;
using Galvitix.Core.Logging;
using System.Threading;
using System.IO;
using System.Diagnostics;
using Galvitix.Core.Client.Controls;
using Galvitix.Core.Web.WebService;

namespace Galvitix.Core.Web
{
	internal static class AutoUpdater
	{
		private const string PRODUCT_CODE1 = "{D9D9A886-C08D-4078-A8FB-9DFCB9427BEF}";
		private const string PRODUCT_CODE2 = "{39D90726-E233-4E32-B543-1698159F0B49}";
		private const string PRODUCT_CODE3 = "{24E53172-9DDA-4DA2-AA29-482E39C39840}";
		private const string PRODUCT_CODE4 = "{D64FB749-88C1-455F-ADFC-ED432FC151FA}";
		private const string PRODUCT_CODE5 = "{D73BAA16-6096-4745-B9F4-52180EC19B1B}";
		private const string PRODUCT_CODE6 = "{3B96032C-1F37-40D0-895C-BA8AC2B10BED}";
		private const string PRODUCT_CODE7 = "{6FC0A4F8-8301-48C6-ADB7-B9EA8CF09C39}";

		/// <summary>
		/// Set only after a successful install; once it is true, Update and CheckForUpdates stop
		/// early for the rest of the process.
		/// </summary>
		private static bool m_isUpdated;
		/// <summary>
		/// True from the start of Update until ReleaseLock runs; IsUpdating reads it without taking
		/// the lock.
		/// </summary>
		private static bool m_isUpdating;
		/// <summary>
		/// Relative path that DownloadUrl appends to the web service base URL.
		/// </summary>
		private static readonly string m_downloadUrl = string.Format("download?affid={0}", "1");
		private static readonly object m_lock = new object();
		/// <summary>
		/// Kept so that Shutdown can cancel a download in progress; each Update replaces it.
		/// </summary>
		private static CancellableWebClient m_webClient;

		/// <summary>
		/// Raised on the worker thread once a newer version is confirmed, just before the download
		/// starts.
		/// </summary>
		public static event Action Updating;

		/// <summary>
		/// Raised, always with true, only after the installer exits with code 0.
		/// </summary>
		public static event Action<bool> UpdateInstalled;

		/// <summary>
		/// Raised at the start of every download completion, whether it succeeded, failed or was
		/// cancelled.
		/// </summary>
		public static event Action UpdateTrayIcon;

		public static bool IsUpdating { get { return m_isUpdating; } }
		private static string DownloadUrl { get { return WebService.WebServiceStatus.WebServiceURL + m_downloadUrl; } }

		public static void UpdateAsync()
		{
			Thread thread = new Thread(Update);
			thread.Name = "AutoUpdater";
			thread.Start();
		}

		/// <summary>
		/// The flag is passed as the thread's start object and unboxed by CheckForUpdates.
		/// </summary>
		public static void CheckForUpdatesAsync(bool displayNoUpdateFound)
		{
			Thread thread = new Thread(CheckForUpdates);
			thread.Name = "AutoUpdaterCheckForUpdates";
			thread.Start(displayNoUpdateFound);
		}

		/// <summary>
		/// Cancels only a download that is still busy, and does nothing before the first Update.
		/// </summary>
		public static void Shutdown()
		{
			if (m_webClient != null && m_webClient.IsBusy) m_webClient.CancelAsyncDownload(false);
		}

		private static void CheckForUpdates(object parameter)
		{
			bool displayNoUpdateFound = (bool) parameter;

			lock (m_lock)
			{
				// While an update is running or after one is installed, no web request is made; a
				// user-requested check just shows the no-update dialog.
				if (m_isUpdating || m_isUpdated)
				{
					if (displayNoUpdateFound) CheckForUpdatesInternal(null);
					return;
				}
			}

			Version newVersion = GetNewVersion();
			// An automatic check stays silent when nothing is found, while a user-requested one
			// always shows the result.
			if (newVersion != null || displayNoUpdateFound)
			{
				CheckForUpdatesInternal(newVersion);
			}
		}

		private static Version GetNewVersion()
		{
			Version newVersion;
			try
			{
				if (Log.Debug()) Log.Debug("Checking if an update is available");
				Version currentVersion = VersionUtil.CurrentVersion;

				GetVersion getVersion = new GetVersion();
				WebServiceVersionResponse response = getVersion.GetVersionNow();

				if (!ValidateVersionResponse(response)) return null;
				newVersion = new Version(response.Version);
				// A CompareTo result below 1 means the server version is equal or older; for
				// example, 2.1.0 against a current 2.1.0 gives 0, so there is no update.
				if (newVersion.CompareTo(currentVersion) < 1)
				{
					if (Log.Warn()) Log.Warn("No update found. Current version='{0}', New version='{1}'", currentVersion, newVersion);
					return null;
				}
			}
			catch (Exception e)
			{
				if (Log.Error()) Log.Error("Exception caught while trying to get new version from webservice", e);
				return null;
			}
			return newVersion;
		}

		private static void CheckForUpdatesInternal(Version newVersion)
		{
			// When InvokeMethod returns true, the same call has been handed to the GUI dispatcher
			// and this call stops; the dialogs below depend on running there.
			if (GuiDispatcherUtil.InvokeMethod(new Action<Version>(CheckForUpdatesInternal), newVersion))
				return;

			// Null covers both "no newer version" and a failed check, and the user sees the same
			// notice for both.
			if (newVersion == null)
			{
				NoUpdateFoundControl noUpdateFoundControl = new NoUpdateFoundControl();
				// Masking is undone and the control is disposed right after the modal Show
				// returns.
				noUpdateFoundControl.MaskOtherControls();

				MessageBox messageBox = new MessageBox(noUpdateFoundControl, "update", MessageBoxButton.Ok, "OK");
				messageBox.Show();

				noUpdateFoundControl.UnmaskOtherControls();
				noUpdateFoundControl.Dispose();
				return;
			}

			bool isVistaStandardUser = VistaUtil.IsVista && !VistaUtil.IsUserAdmin;
			UpdateFoundControl updateFoundControl = new UpdateFoundControl(isVistaStandardUser, VersionUtil.CurrentVersionString, newVersion.ToString());

			MessageBox mb = new MessageBox(updateFoundControl, "update", MessageBoxButton.OkCancel, "Yes", "No");
			updateFoundControl.MaskOtherControls();

			MessageBoxResult res = mb.Show();

			updateFoundControl.UnmaskOtherControls();
			updateFoundControl.Dispose();

			// Any answer other than Ok ends here without a download.
			if (res != MessageBoxResult.Ok)
			{
				return;
			}

			if (Log.Info()) Log.Info("Starting AutoUpdater");
			// Update checks the version again itself instead of reusing newVersion.
			UpdateAsync();
		}

		private static void Update()
		{
			// The check and the set happen under one lock, so two threads calling Update together
			// start only one download.
			lock (m_lock)
			{
				if (m_isUpdating || m_isUpdated)
				{
					return;
				}
				m_isUpdating = true;
			}

			if (Log.Info()) Log.Info("Starting AutoUpdater.Update()");
			// Old version folders are removed first, even if the update aborts afterwards.
			ClearUpdatesFolder();

			// When this product check fails, the flags are reset and nothing is downloaded.
			if (!WindowsInstallerUtil.IsProductInstalled("software\\Dalmevo\\Plus! Image"))
			{
				if (Log.Error()) Log.Error("Application isn't installed - not installing any updates");
				ReleaseLock(false);
				return;
			}

			Version newVersion = GetNewVersion();
			if (newVersion == null) // No updates found
			{
				ReleaseLock(false);
				return;
			}
			
			if (Log.Notice())
			{
				Log.Notice("Update found. Current version='{0}', New version='{1}'. Will now attempt to download the update from '{2}'", VersionUtil.CurrentVersion, newVersion, DownloadUrl);
			}

			if (Updating != null) Updating();

			// Each download goes into a folder named after the version, for example
			// Updates\2.2.0\Dalmevo.exe.
			string destinationFolder = Path.Combine(FolderUtil.UpdatesFolder, newVersion.ToString());
			string destinationFile = Path.Combine(destinationFolder, "Dalmevo.exe");

			if (!Directory.Exists(destinationFolder)) Directory.CreateDirectory(destinationFolder);

			m_webClient = new CancellableWebClient();
			m_webClient.Headers.Add("user-agent", WebUtil.UserAgent);
			m_webClient.DownloadFileCompleted += WebClient_DownloadFileCompleted;
			// The completion handler reads this array by index 0, 1 and 2, so the order must stay
			// file, URL, version.
			string[] userState = new string[] { destinationFile, DownloadUrl, newVersion.ToString() };

			try
			{
				// Only exceptions thrown by this call are caught here; failures reported through
				// DownloadFileCompleted are handled there.
				m_webClient.Download(DownloadUrl, destinationFile, userState);
			}
			catch (Exception e)
			{
				if (Log.Error())
				{
					Log.Error(string.Format("Failed downloading file from {0}. Aborting auto updater without applying any updates.", DownloadUrl), e);
				}
				ReleaseLock(false);
			}
		}

		/// <summary>
		/// Releaes the UpdateLock
		/// </summary>
		private static void ReleaseLock(bool isUpdated)
		{
			// Both flags change together under the lock, so CheckForUpdates and Update never see
			// one changed without the other.
			lock (m_lock)
			{
				m_isUpdated = isUpdated;
				m_isUpdating = false;
			}
		}

		/// <summary>
		/// Empties the Updates-folder found in Dalmevo AppData folder
		/// </summary>
		private static void ClearUpdatesFolder()
		{
            // Only subfolders are removed; loose files directly in the updates folder stay.
            if (!Directory.Exists(FolderUtil.UpdatesFolder)) Directory.CreateDirectory(FolderUtil.UpdatesFolder);

            foreach (string directory in Directory.GetDirectories(FolderUtil.UpdatesFolder))
            {
                try
                {
                    // Files are deleted one by one so that a locked file is logged on its own, and
                    // the recursive delete then removes the rest or fails for this folder only.
                    foreach (string fileName in Directory.GetFiles(directory))
                    {
                        try
                        {
                            File.Delete(fileName);
                        }
                        catch (Exception e)
                        {
                            if (Log.Debug())
                            {
                                Log.Debug(string.Format("Failed deleting file '{0}' from Update folder '{1}'", fileName, directory), e);
                            }
                        }
                    }
                    Directory.Delete(directory, true);
                }
                catch (Exception e)
                {
                    if (Log.Debug())
                    {
                        Log.Debug(string.Format("Failed deleting folder '{0}' from Updates folder '{1}'", directory, FolderUtil.UpdatesFolder), e);
                    }
                }
            }
		}

		/// <summary>
		/// Validates a WebServiceVersionResponse has contents as expected
		/// </summary>
		private static bool ValidateVersionResponse(WebServiceVersionResponse response)
		{
			// A failed call or a blank version string fails validation, and the error code and any
			// non-null version are logged.
			if (!response.Success || response.Version.IsWhitespaceOrNullOrBlank())
			{
				if (Log.Error())
				{
					Log.Error("Failed getting version details from webservice. Aborting auto updater without downloading any updates.");
					Log.Error("response.Success={0}", response.Success);
					Log.Error("response.ErrorCode={0}", response.ErrorCode.EnumToString());
					if (!response.Version.IsNull())
					{
						Log.Error("response.Version={0}", response.Version);
					}
				}

				return false;
			}
			return true;
		}

		private static void WebClient_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			if (UpdateTrayIcon != null) UpdateTrayIcon();
			// Unpacks the array built in Update, in the same order.
			string[] userState = (string[]) e.UserState;
			string destinationFile = userState[0];
			string downloadUrl = userState[1];
			string newVersion = userState[2];

			// On cancel or error, the partial download is cleared and the flags are reset without
			// trying to install.
			if (e.Cancelled || e.Error != null)
			{
				if (e.Cancelled && Log.Warn())
				{
					Log.Warn("Download of updated cancelled");
				}
				if (e.Error != null)
				{
                    if (Log.Error())
                    {
                        Log.Error(string.Format("Failed downloading file from '{0}'. Aborting auto updater without applying any updates.", downloadUrl), e.Error);
                    }
				}
				ClearUpdatesFolder();
				ReleaseLock(false);
				return;
			}
			if (Log.Debug())
			{
				Log.Debug("Download of update completed. Download url: {0}", downloadUrl);
			}

			try
			{
				InstallShieldSetupParams isParams = new InstallShieldSetupParams();
				isParams.IsSilent = true;
				// The installer log is named after the version, for example 2.2.0.log.
				isParams.LogFile = Path.Combine(FolderUtil.UpdateLogsFolder, newVersion + ".log");
				if (!Directory.Exists(FolderUtil.UpdateLogsFolder)) Directory.CreateDirectory(FolderUtil.UpdateLogsFolder);

				if (Log.Notice()) 
				{ 
					Log.Notice("Installing update:");
					Log.Notice("\"{0}\" {1}", destinationFile, isParams.Arguments);
				}
               int exitCode = InstallShieldUtil.RunSetup(destinationFile, isParams);

                // Any non-zero exit code counts as a failure: the flags are reset and
                // UpdateInstalled is not raised.
                if (exitCode != 0)
                {
                    if (Log.Error())
                    {
                        Log.Error("An error occurred during installation of update. Update ExitCode='{0}'", exitCode);
                    }
                    ReleaseLock(false);
                    return;
                }
                if (Log.Notice())
                {
                    Log.Notice("Update installed successfully");
                }
			}
			catch (Exception ex)
			{
				if (Log.Error())
				{
					Log.Error("Failed installing update. Aborting auto updater without applying any updates.", ex);
				}
				ReleaseLock(false);
				return;
			}
			finally
			{
				// Runs after success, failure and exceptions alike, so the downloaded installer is
				// removed after every attempt.
				ClearUpdatesFolder();
			}

			// Raised before the flags change, so a handler still sees IsUpdating as true.
			if (UpdateInstalled != null) UpdateInstalled(true);
			ReleaseLock(true);
		}
	}
}
