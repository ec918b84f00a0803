/*
 * Prepares and starts a separate launcher executable that this assembly carries as an embedded
 * resource. The constructor fixes every path up front. The launcher goes under the local
 * application-data folder, the application and its config sit beside this program, and each run
 * gets its own cache folder named by a new GUID. It builds the launcher arguments in two forms:
 * one command line for a new process, and an array for running inside a new AppDomain. Run then
 * rewrites the launcher file and starts it in one of these two ways.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Security.Policy;

namespace Galvitix
{
	internal class Bootstrapper
	{
		#region Constants

		private const int CSIDL_LOCAL_APPDATA = 0x1c;

		private const string LAUNCHER_ARGS =
				"-assembly:\"{0}\" -config:\"{1}\" -cachePath:\"{2}\" -args:\"{3}\"";

		private const string ARG_ASSEMBLY = "-assembly:\"{0}\"";
		private const string ARG_CONFIG = "-config:\"{0}\"";
		private const string ARG_CACHE_PATH = "-cachePath:\"{0}\"";
		private const string ARG_ARGS = "-args:\"{0}\"";

		private const string LAUNCHER_FILE_NAME = "Plusimage\\Launcher\\Plusimage.exe";
		private const string APPLICATION_FILE_NAME = "Plusimage.exe";
		private const string APPLICATION_CONFIG_FILE_NAME = "Plusimage.exe.config";
		private const string LAUNCHER_RESOURCE_NAME = "Galvitix.Resources.Plusimage.exe";
		private const string CACHE_PATH_FOLDER_NAME = "Plusimage\\ShadowCopy\\{0}";

		#endregion

		#region Fields

		private readonly string m_launcher;
		private readonly string m_application;
		private readonly string m_config;
		private readonly string m_cachePath;
		private readonly string m_baseDirectory;
		private readonly string m_launcherArgs;
		private readonly string[] m_launcherArgsArray;

		[DllImport("shell32.dll")]
		private static extern int SHGetSpecialFolderPath(
			IntPtr hwndOwner, StringBuilder lpszPath, int nFolder, bool fCreate);

		/// <summary>
		/// These options always go to the application, and ArgumentParser reads them as Update and
		/// IsLauncher. The caller's arguments are appended after them.
		/// </summary>
		private readonly string m_appArgs = "-update -launcher";

		#endregion

		#region Constructors

		public Bootstrapper(string appArgs)
		{
			var tempDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			// An empty result falls back to asking the shell directly for the same folder.
			if (tempDir.Length == 0)
				tempDir = SHGetSpecialFolderPath(CSIDL_LOCAL_APPDATA);

			m_launcher = Path.Combine(tempDir, LAUNCHER_FILE_NAME);

			m_baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
			m_application = Path.Combine(m_baseDirectory, APPLICATION_FILE_NAME);
			m_config = Path.Combine(m_baseDirectory, APPLICATION_CONFIG_FILE_NAME);
			m_cachePath = Path.Combine(tempDir, string.Format(CACHE_PATH_FOLDER_NAME, Guid.NewGuid()));

			if (appArgs.Length > 0)
				m_appArgs += string.Format(" {0}", appArgs);

			m_launcherArgs = string.Format(
				LAUNCHER_ARGS,
				m_application,
				m_config,
				m_cachePath,
				m_appArgs);

			m_launcherArgsArray = new[]
			{
				string.Format(ARG_ASSEMBLY, m_application),
				string.Format(ARG_CONFIG, m_config),
				string.Format(ARG_CACHE_PATH, m_cachePath),
				string.Format(ARG_ARGS, m_appArgs),
			};
		}

		#endregion

		#region Methods

		public void Run(bool isDebug)
		{
			// The old copy is removed first so that the resource can be written in its place.
			// Removing it may end processes that have it loaded.
			FileUtil.Delete(m_launcher);
			var fi = new FileInfo(m_launcher);
			if (fi.Directory != null && !fi.Directory.Exists)
				fi.Directory.Create();

			ResourceUtil.WriteResourceToFile(LAUNCHER_RESOURCE_NAME, m_launcher);

			if (isDebug)
			{
				var domainName = Path.GetFileNameWithoutExtension(m_launcher);
				var domain = AppDomain.CreateDomain(domainName);
				domain.ExecuteAssembly(m_launcher, m_launcherArgsArray);
			}
			else
				Process.Start(m_launcher, m_launcherArgs);
		}

		private static string SHGetSpecialFolderPath(int CSIDL)
		{
			var sb = new StringBuilder(1000);
			// The call's result is ignored, so if nothing is written into the buffer this returns
			// an empty string.
			SHGetSpecialFolderPath(IntPtr.Zero, sb, CSIDL, true);
			return sb.ToString();
		}

		#endregion
	}
}
