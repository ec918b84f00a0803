// Stand-in for the outside servers (stubs/StandIn): run it, then point the program's proxy
// setting at 127.0.0.1 and the port.
using System;
using System.IO;
using System.Threading;

namespace StandIn
{
    public static class Program
    {
        /// <summary>
        /// StandIn.exe PORT [CATALOGUE] [VERSION] [DOWNLOAD]: serves until killed.
        /// </summary>
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("Usage: StandIn.exe PORT [CATALOGUE] [VERSION] [DOWNLOAD]");
                return 1;
            }

            string catalogue = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.xml");
            var server = new StandInServer(int.Parse(args[0]), catalogue);
            if (args.Length > 2)
            {
                server.WebService.Version = args[2];
            }
            if (args.Length > 3)
            {
                server.WebService.Download = File.ReadAllBytes(args[3]);
            }

            server.Start();
            Console.WriteLine("Stand-in listening on 127.0.0.1:{0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
