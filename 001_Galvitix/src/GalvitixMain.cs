/*
 * Entry point that checks the registry for .NET Framework 3.5, parses the arguments, and then
 * either hands off to the bootstrapper or runs the WPF application itself. Named mutexes keep one
 * instance per role. The bootstrapper path refuses to start while the shadow launcher or main
 * application name is held, and the application path holds its own name for its whole run. A
 * refused second instance asks the running one to come forward through MutexUtil. Static fields
 * carry the parser, application and controller between the startup, exit and shutdown handlers.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Microsoft.Win32;
using Galvitix.Core.Controllers;
using Galvitix.Core.ConsoleInput;
using Galvitix.Core.Logging;
using Galvitix.Core.Utils;

namespace Galvitix
{
	internal class GalvitixMain
	{
		#region Constants

		const string BOOTSTRAPPER_GUID = "80cfd3b9-54a1-48f7-a181-91894c2bf599";
		const string SHADOWLAUNCHER_GUID = "e19a9d72-bf77-491d-9972-2d9fc1b12bfa";
		const string GALVITIX_GUID = "b8927221-6184-498e-8d1a-83231ef47ecb";
		const string STYLES_URI = "/Dalmevo.Core;component/client/resources/styles.xaml";

		#endregion

		#region Fields

		private static Application m_application;
		private static ArgumentParser m_parser;
		private static ApplicationController m_controller;

		#endregion

		#region Methods

		[STAThread]
		static void Main(string[] args)
		{
			// Checks if the framework is installed.
			string version = null;

			// The Wow6432Node key is tried first, then the native path. If neither exists, the
			// user is told and the download page is opened.
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"software\Wow6432Node\Microsoft\NET Framework Setup\NDP\v3.5"))
			{
				if (key != null)
				{
					version = (string)key.GetValue("Version");
				}
				else
				{
					RegistryKey key2 = Registry.LocalMachine.OpenSubKey(@"software\\Microsoft\\NET Framework Setup\\NDP\\v3.5");
					if (key2 != null)
					{
						version = (string)key2.GetValue("Version");
					}
					else
					{
						System.Windows.MessageBox.Show("Plus! Image requires Microsoft .NET Framework 3.5 SP1 or higher.\nPlease download and install Microsoft's .NET Framework 3.5 SP1\nand then return to this installer to enjoy Plus! Image.");
						Process.Start("http://www.microsoft.com/downloads/en/details.aspx?FamilyID=333325fd-ae52-4e35-b531-508d977d32a6");
						return;
					}
				}

				// Any version string containing 3.5 passes.
				if (!version.Contains("3.5"))
				{
					System.Windows.MessageBox.Show("Plus! Image requires Microsoft .NET Framework 3.5 SP1 or higher.\nPlease download and install Microsoft's .NET Framework 3.5 SP1\nand then return to this installer to enjoy Plus! Image.");
					Process.Start("http://www.microsoft.com/downloads/en/details.aspx?FamilyID=333325fd-ae52-4e35-b531-508d977d32a6");
					return;
				}
			}

			m_parser = new ArgumentParser(args);

			// The -launcher option, which Bootstrapper puts in the arguments it forwards, selects
			// the application path. Any other invocation goes through the bootstrapper.
			if (m_parser.IsLauncher)
				RunApp();
			else
				RunBoostrapper(args);
		}

		private static void RunBoostrapper(string[] args)
		{
			bool isFirst;
			// The mutex is disposed at the end of the block, so this only checks whether another
			// process holds the name and keeps nothing.
			using (new Mutex(true, SHADOWLAUNCHER_GUID, out isFirst))
			{
				if (!isFirst)
				{
					Console.WriteLine("Can't start bootstrapper because shadow launcher is running");
					MutexUtil.RestoreRunningInstance();
					return;
				}
			}

			using (new Mutex(true, GALVITIX_GUID, out isFirst))
			{
				if (!isFirst)
				{
					Console.WriteLine("Can't start bootstrapper because galvitix main is running");
					MutexUtil.RestoreRunningInstance();
					return;
				}
			}

			// This mutex is held until the launcher has been started, so a second bootstrapper
			// started in the meantime is refused.
			using (var m = new Mutex(true, BOOTSTRAPPER_GUID, out isFirst))
			{
				if (!isFirst)
				{
					Console.WriteLine("Can't start bootstrapper because shadow launcher is running");
					MutexUtil.RestoreRunningInstance();
					return;
				}

				// The arguments are rejoined with single spaces and handed on as one string.
				var sb = new StringBuilder();
				foreach (var s in args)
				{
					sb.Append(s);
					sb.Append(" ");
				}

				var bootstrapper = new Bootstrapper(sb.ToString().Trim());

				try
				{
					bootstrapper.Run(m_parser.IsDebug);
				}
				catch (Exception)
				{
					// If preparing or starting the launcher throws, the application runs directly
					// in this process instead.
					RunApp();
				}
			}
		}

		private static void RunApp()
		{
			bool isFirst;
			using (new Mutex(true, GALVITIX_GUID, out isFirst))
			{
				if (!isFirst)
				{
					Console.WriteLine("Can't start galvitix main because galvitix main is running");
					MutexUtil.RestoreRunningInstance();
					return;
				}

				try
				{
					Log.Initialize();

					if (Log.Info())
						Log.Info(InfoUtil.StartInfo);

					AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

					if (Log.IsConsoleAllocated)
						ConsoleInputHandler.AddInputHandlerPlugin(new GeneralInputHandlerPlugin());

					// With explicit shutdown, closing windows does not end Run. Run returns only
					// after Shutdown is called, as Controller_Exit and a failed startup do.
					m_application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
					// The core's controls look their styles up in the application's resources.
					m_application.Resources.MergedDictionaries.Add((ResourceDictionary)Application.LoadComponent(new Uri(STYLES_URI, UriKind.Relative)));
					m_application.Startup += Application_Startup;
					m_application.SessionEnding += Application_SessionEnding;
					m_application.DispatcherUnhandledException += Application_DispatcherUnhandledException;

					m_application.Run();
				}
				catch (Exception e)
				{
					HandleException(e);
				}
				finally
				{
					// Runs whether Run returned or threw, so the console handler and controller
					// are stopped in both cases.
					Shutdown();
				}
			}
		}

		private static void Application_Startup(object sender, StartupEventArgs e)
		{
			try
			{
				m_controller = new ApplicationController();
				m_controller.Exit += Controller_Exit;
				m_controller.Run(
					m_parser.IsLocal,
					m_parser.UserName,
					m_parser.Password,
					m_parser.IsStartUp,
					m_parser.Update,
					m_parser.IsDocked);
			}
			catch (Exception ex)
			{
				HandleException(ex);
				m_application.Shutdown();
			}
		}

		/// <summary>
		/// The controller raises this when it is done. Ending Run lets RunApp's finally block do
		/// the cleanup.
		/// </summary>
		private static void Controller_Exit()
		{
			m_application.Shutdown();
		}

		private static void Application_SessionEnding(object sender, SessionEndingCancelEventArgs e)
		{
			if (Log.Notice())
				Log.Notice("Shutwodn received from OS. Shutting down application.");

			Shutdown();
		}

		private static void HandleException(Exception ex)
		{
			try
			{
				Log.UnhandledException(ex);
				// Passes false when the program was started with -startup.
				CrashUtil.ReportCrash(!m_parser.IsStartUp);
			}
			catch (Exception ex2)
			{
				if (Log.Error())
				{
					Log.Error("Exception caught while trying to handle the previous exception");
					Log.Error("Previous Exception:", ex);
					Log.Error("New Exception:", ex2);
				}
			}
		}

		private static void Shutdown()
		{
			try
			{
				ConsoleInputHandler.Stop();

				if (m_controller != null)
					m_controller.Shutdown();
			}
			catch (Exception ex)
			{
				if (Log.Error())
					Log.Error("Exception caught during shutdown", ex);
			}
		}

		private static void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			// Only logs the exception and does not mark it handled.
			if (Log.Fatal())
			{
				Log.Fatal("System.Windows.Application.DispatcherUnhandledException caught:");
				Log.UnhandledException(e.Exception);
			}
		}

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			if (Log.Fatal())
			{
				Log.Fatal("AppDomain.CurrentDomain.UnhandledException caught:");
				Log.UnhandledException(e.ExceptionObject as Exception);
			}
		}

		#endregion
	}
}
