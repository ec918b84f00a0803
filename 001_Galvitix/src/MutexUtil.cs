/*
 * Brings a running instance forward by posting a window message to the top-level window with the
 * fixed title. The message id comes from registering a fixed string, so every process gets the
 * same id. If no such window exists, nothing is sent.
 */
using System;
using System.Runtime.InteropServices;

namespace Galvitix
{
	internal static class MutexUtil
	{
		#region Constants

		private const string SHOWFIRSTINSTANCE_GUID =
			"09fb3ef1-ec76-4e9c-b5e0-6b185914422f";

		#endregion

		#region Fields

		[DllImport("user32.dll")]
		static extern bool PostMessage(IntPtr hwnd, uint msg, IntPtr wparam, IntPtr lparam);

		[DllImport("user32.dll")]
		private static extern IntPtr FindWindow(
			string lpClassName,
			string lpWindowName);

		[DllImport("user32.dll")]
		private static extern uint RegisterWindowMessage(string message);

		private static readonly uint WM_SHOWFIRSTINSTANCE =
			RegisterWindowMessage(SHOWFIRSTINSTANCE_GUID);

		#endregion

		#region Methods

		public static void RestoreRunningInstance()
		{
			var hWnd = FindWindow(null, "Plus! Image");
			if (hWnd != IntPtr.Zero)
				PostMessage(hWnd, WM_SHOWFIRSTINSTANCE, IntPtr.Zero, IntPtr.Zero);
		}

		#endregion
	}
}
