using System;
using System.IO;
using System.Net;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Galvitix.Tests
{
    /// <summary>
    /// The stand-in started on a free loopback port and reached as a proxy.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        public static readonly string CatalogueFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "catalogue.xml");

        public StandInFixture()
        {
            Server = new StandInServer(0, CatalogueFile);
            Server.Start();
            UseProxy(Server.Port);
            // The stand-in answers the https sites with its own certificate.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        }

        public StandInServer Server { get; private set; }

        /// <summary>
        /// The proxy WebUtil.SetDefaultWebProxy makes from AppSettings.General's address and port;
        /// AppSettings itself can't load under Mono (its SearchSettings read a [Provider]
        /// attribute).
        /// </summary>
        public static void UseProxy(int port)
        {
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    [CollectionDefinition("stand-in")]
    public class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }
}
