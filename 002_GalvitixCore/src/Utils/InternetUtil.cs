using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Galvitix.Core.Utils
{
    internal static class InternetUtil
    {
        /// <summary>
        /// True when any network connection is available.
        /// </summary>
        public static bool IsConnected
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        /// <summary>
        /// The first IPv4 address of this machine that is not a loopback address, or "Unknown".
        /// </summary>
        public static string GetExternalIpAddress()
        {
            try
            {
                IPAddress address = Dns.GetHostAddresses(Dns.GetHostName())
                    .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                return address == null ? "Unknown" : address.ToString();
            }
            catch (Exception)
            {
                return "Unknown";
            }
        }
    }
}
