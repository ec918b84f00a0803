using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml;

namespace Galvitix.CrashReporter
{
	/// <summary>
	/// Started by CrashUtil with -subject and -attachment to send a log to the web service, and
	/// with -restart and -pid to start the application again once that process has ended. It
	/// reaches the web service through the proxy the application's own settings name.
	/// </summary>
	internal static class CrashReporter
	{
		#region Constants

		private const string CRASH_REPORT_URL = "http://api.Dalmevo.example/logs/crashReport";
		private const string APP_SETTINGS_FILE = @"Dalmevo\Settings\Dalmevo.AppSettings";

		#endregion

		#region Methods

		private static int Main(string[] args)
		{
			Dictionary<string, string> options = ParseArguments(args);
			int result = 0;

			string subject, attachment, restart, pid;
			if (options.TryGetValue("subject", out subject) && options.TryGetValue("attachment", out attachment))
			{
				try
				{
					SendReport(subject, attachment);
				}
				catch (Exception ex)
				{
					Console.WriteLine("Failed sending the crash report: {0}", ex.Message);
					result = 1;
				}
			}

			if (options.TryGetValue("restart", out restart))
			{
				if (options.TryGetValue("pid", out pid))
					WaitForExit(int.Parse(pid));

				Process.Start(restart);
			}

			return result;
		}

		/// <summary>
		/// Reads "-name:value" options; the name ends at the first colon, and the quotes around a
		/// value are dropped.
		/// </summary>
		private static Dictionary<string, string> ParseArguments(IEnumerable<string> args)
		{
			var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string arg in args)
			{
				if (!arg.StartsWith("-"))
					continue;

				int colon = arg.IndexOf(':');
				string name = colon < 0 ? arg.Substring(1) : arg.Substring(1, colon - 1);
				options[name] = colon < 0 ? string.Empty : arg.Substring(colon + 1).Trim('"');
			}
			return options;
		}

		/// <summary>
		/// Posts the subject and the attached log as a form to the web service.
		/// </summary>
		private static void SendReport(string subject, string attachment)
		{
			string log = File.Exists(attachment) ? File.ReadAllText(attachment) : string.Empty;
			byte[] body = Encoding.UTF8.GetBytes(string.Format("subject={0}&log={1}", HttpUtility.UrlEncode(subject), HttpUtility.UrlEncode(log)));

			var request = (HttpWebRequest)WebRequest.Create(CRASH_REPORT_URL);
			request.Method = "POST";
			request.ContentType = "application/x-www-form-urlencoded";
			request.ContentLength = body.Length;
			IWebProxy proxy = GetApplicationProxy();
			if (proxy != null)
				request.Proxy = proxy;

			using (Stream stream = request.GetRequestStream())
				stream.Write(body, 0, body.Length);
			using (request.GetResponse())
			{
			}
		}

		/// <summary>
		/// The proxy of the application's general settings, or null when it uses none.
		/// </summary>
		private static IWebProxy GetApplicationProxy()
		{
			string settingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), APP_SETTINGS_FILE.Replace('\\', Path.DirectorySeparatorChar));
			if (!File.Exists(settingsFile))
				return null;

			var document = new XmlDocument { XmlResolver = null };
			document.Load(settingsFile);
			XmlNode useProxy = document.SelectSingleNode("/AppSettings/GeneralSettings/UseProxyServer");
			if (useProxy == null || useProxy.InnerText != "true")
				return null;

			string address = document.SelectSingleNode("/AppSettings/GeneralSettings/ProxyAddress").InnerText;
			string port = document.SelectSingleNode("/AppSettings/GeneralSettings/ProxyPort").InnerText;
			return new WebProxy(address.Contains("://") ? address + ":" + port : "http://" + address + ":" + port);
		}

		private static void WaitForExit(int pid)
		{
			try
			{
				// Polled: a process that isn't this one's child can't be waited on everywhere.
				using (Process process = Process.GetProcessById(pid))
					while (!process.HasExited)
						Thread.Sleep(100);
			}
			catch (ArgumentException)
			{
				// The process has already ended.
			}
		}

		#endregion
	}
}
