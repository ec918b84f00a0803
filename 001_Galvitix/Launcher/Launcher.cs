using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Galvitix.Launcher
{
	/// <summary>
	/// Started by the bootstrapper with -assembly, -config, -cachePath and -args. It runs the
	/// assembly in a new AppDomain that shadow-copies it into the cache path, so the installed
	/// files stay free to be updated while it runs, and holds the shadow launcher mutex meanwhile.
	/// </summary>
	internal static class Launcher
	{
		#region Constants

		/// <summary>
		/// The bootstrapper probes this mutex to tell that the application is running.
		/// </summary>
		private const string SHADOWLAUNCHER_GUID = "e19a9d72-bf77-491d-9972-2d9fc1b12bfa";

		private const string DOMAIN_NAME = "Plusimage";

		#endregion

		#region Methods

		[STAThread]
		private static int Main(string[] args)
		{
			Dictionary<string, string> options = ParseArguments(args);
			string assembly;
			if (!options.TryGetValue("assembly", out assembly))
			{
				Console.WriteLine("Usage: -assembly:<file> [-config:<file>] [-cachePath:<folder>] [-args:<arguments>]");
				return 1;
			}

			bool isFirst;
			using (new Mutex(true, SHADOWLAUNCHER_GUID, out isFirst))
			{
				// The shadow copies go to the cache path under the application's name.
				var setup = new AppDomainSetup();
				setup.ApplicationName = DOMAIN_NAME;
				setup.ApplicationBase = Path.GetDirectoryName(Path.GetFullPath(assembly));
				setup.ShadowCopyFiles = "true";

				string value;
				if (options.TryGetValue("config", out value))
					setup.ConfigurationFile = value;
				if (options.TryGetValue("cachePath", out value))
					setup.CachePath = value;

				string applicationArgs;
				options.TryGetValue("args", out applicationArgs);

				AppDomain domain = AppDomain.CreateDomain(DOMAIN_NAME, null, setup);
				return domain.ExecuteAssembly(assembly, SplitArguments(applicationArgs));
			}
		}

		/// <summary>
		/// Reads "-name:value" options; the name ends at the first colon, and the quotes around a
		/// value are dropped, since the debug path passes them on as they were written.
		/// </summary>
		internal static Dictionary<string, string> ParseArguments(IEnumerable<string> args)
		{
			var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string arg in args)
			{
				if (!arg.StartsWith("-"))
					continue;

				int colon = arg.IndexOf(':');
				string name = colon < 0 ? arg.Substring(1) : arg.Substring(1, colon - 1);
				string value = colon < 0 ? string.Empty : arg.Substring(colon + 1).Trim('"');
				options[name] = value;
			}
			return options;
		}

		/// <summary>
		/// The application's arguments come joined by spaces.
		/// </summary>
		internal static string[] SplitArguments(string args)
		{
			return (args ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		}

		#endregion
	}
}
