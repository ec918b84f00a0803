using System.Diagnostics;

namespace Galvitix.Core.Utils
{
    internal static class WindowsExplorerUtil
    {
        /// <summary>
        /// Opens the file's folder in Windows Explorer with the file selected.
        /// </summary>
        public static void OpenFileInExplorer(string file)
        {
            Process.Start("explorer.exe", string.Format("/select,\"{0}\"", file));
        }
    }
}
