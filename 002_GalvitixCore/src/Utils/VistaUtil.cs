/*
 * Reports whether the Windows major version is 6 or higher and whether the current user is an
 * administrator. The admin check uses shell32's IsUserAnAdmin, imported by ordinal 680.
 */
using System;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Runtime.InteropServices;

namespace Galvitix.Core.Utils
{
    internal static class VistaUtil
    {
        [DllImport("shell32.dll", EntryPoint = "#680", CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsUserAnAdmin();


        public static bool IsVista
        {
            get { return System.Environment.OSVersion.Version.Major >= 6; }
        }

        public static bool IsUserAdmin
        {
            get { return IsUserAnAdmin(); }
        }
    }
}
