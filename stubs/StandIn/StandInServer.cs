using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Web;

namespace StandIn
{
    /// <summary>
    /// An HTTP proxy on 127.0.0.1 that answers the requests itself: it reads the absolute-form
    /// request a client sends to its proxy, and hands it to the site that serves the host named.
    /// An https site is reached through CONNECT, answered with the stand-in's own certificate.
    /// </summary>
    public class StandInServer
    {
        private readonly TcpListener m_listener;
        private readonly Dictionary<string, ISite> m_sites = new Dictionary<string, ISite>(StringComparer.OrdinalIgnoreCase);
        private X509Certificate2 m_certificate;

        public StandInServer(int port, string catalogueFile)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            Catalogue = new Catalogue(catalogueFile);
            WebService = new WebServiceSite();

            foreach (ISite site in new ISite[]
                     {
                         WebService, new GoogleSite(Catalogue), new CrestockSite(Catalogue),
                         new DeviantArtSite(Catalogue), new SmugMugSite(Catalogue), new DreamstimeSite(Catalogue),
                         new OneTwoThreeRfSite(Catalogue), new PhotobucketSite(Catalogue), new ImageShackSite(Catalogue),
                         new FlickrSite(Catalogue), new PicasaSite(Catalogue), new FotoliaSite(Catalogue),
                         new BingSite(Catalogue), new YahooSite(Catalogue)
                     })
            {
                foreach (string host in site.Hosts)
                {
                    m_sites[host] = site;
                }
            }
        }

        public Catalogue Catalogue { get; private set; }

        public WebServiceSite WebService { get; private set; }

        public int Port
        {
            get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "StandIn" }.Start();
        }

        public void Stop()
        {
            m_listener.Stop();
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = m_listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Stopped.
                    return;
                }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    Request request = ReadRequest(stream, null);
                    if (request == null)
                    {
                        return;
                    }

                    // A real proxy tunnels CONNECT to the named host, but here TLS ends in this
                    // process with standin.pfx. A client must therefore trust that certificate,
                    // and the request read from the tunnel is answered locally.
                    if (request.Method == "CONNECT")
                    {
                        Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                        var tls = new SslStream(stream);
                        tls.AuthenticateAsServer(Certificate);
                        stream = tls;
                        request = ReadRequest(stream, "https://" + request.Target.Split(':')[0]);
                        if (request == null)
                        {
                            return;
                        }
                    }

                    WriteResponse(stream, Dispatch(request));
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        private Response Dispatch(Request request)
        {
            ISite site;
            if (request.Url == null || !m_sites.TryGetValue(request.Url.Host, out site))
            {
                return Response.Text(502, "text/plain", "The stand-in serves no such host.");
            }

            try
            {
                return site.Handle(request);
            }
            catch (Exception ex)
            {
                return Response.Text(500, "text/plain", ex.ToString());
            }
        }

        /// <summary>
        /// The stand-in's certificate for the https sites, made on first use.
        /// </summary>
        private X509Certificate2 Certificate
        {
            get
            {
                if (m_certificate == null)
                {
                    m_certificate = new X509Certificate2(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "standin.pfx"), "standin");
                }
                return m_certificate;
            }
        }

        /// <param name="origin">The scheme and host of a request read from a tunnel, whose
        /// target is only a path</param>
        private static Request ReadRequest(Stream stream, string origin)
        {
            string requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
            {
                return null;
            }

            string[] parts = requestLine.Split(' ');
            var request = new Request { Method = parts[0], Target = parts[1] };

            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                // A repeated header replaces the earlier one, whereas HTTP reads repeated fields
                // as one combined list.
                request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }

            string contentLength;
            // Only a Content-Length body is read. A chunked body, which an HTTP/1.1 server must
            // accept, is left unread in this stub.
            if (request.Headers.TryGetValue("Content-Length", out contentLength))
            {
                var body = new byte[int.Parse(contentLength)];
                int read = 0;
                while (read < body.Length)
                {
                    int count = stream.Read(body, read, body.Length - read);
                    if (count == 0)
                    {
                        break;
                    }
                    read += count;
                }
                request.Body = body;
            }

            if (request.Method != "CONNECT")
            {
                request.Url = new Uri(origin == null ? request.Target : origin + request.Target);
                request.Parameters = HttpUtility.ParseQueryString(request.Url.Query);
                string contentType;
                if (request.Headers.TryGetValue("Content-Type", out contentType) && contentType.StartsWith("application/x-www-form-urlencoded"))
                {
                    request.Parameters.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(request.Body)));
                }
            }
            return request;
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) != -1 && b != '\n')
            {
                if (b != '\r')
                {
                    line.Append((char)b);
                }
            }
            return line.ToString();
        }

        private static void WriteResponse(Stream stream, Response response)
        {
            var head = new StringBuilder();
            // Every status other than 200 gets the reason phrase Error, where a real server sends
            // the phrase for its code, such as Not Found.
            head.AppendFormat("HTTP/1.1 {0} {1}\r\n", response.Status, response.Status == 200 ? "OK" : "Error");
            head.AppendFormat("Content-Type: {0}\r\n", response.ContentType);
            head.AppendFormat("Content-Length: {0}\r\n", response.Body.Length);
            foreach (KeyValuePair<string, string> header in response.Headers)
            {
                head.AppendFormat("{0}: {1}\r\n", header.Key, header.Value);
            }
            // Only one request is served per connection, and the response says so. A real HTTP/1.1
            // server keeps the connection open for more requests.
            head.Append("Connection: close\r\n\r\n");
            Write(stream, head.ToString());
            stream.Write(response.Body, 0, response.Body.Length);
            stream.Flush();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    /// <summary>
    /// A site the stand-in serves, by the host names it answers to.
    /// </summary>
    public interface ISite
    {
        IEnumerable<string> Hosts { get; }

        Response Handle(Request request);
    }

    public class Request
    {
        public Request()
        {
            Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Body = new byte[0];
        }

        public string Method { get; set; }

        /// <summary>
        /// The request target as sent: an absolute URL, a path in a tunnel, or host:port for
        /// CONNECT
        /// </summary>
        public string Target { get; set; }

        public Uri Url { get; set; }
        public Dictionary<string, string> Headers { get; private set; }
        public byte[] Body { get; set; }

        /// <summary>
        /// The parameters of the query string and of a form body
        /// </summary>
        public NameValueCollection Parameters { get; set; }

        public string this[string parameter]
        {
            get { return Parameters[parameter]; }
        }

        /// <summary>
        /// The parameter as a number, or the default when it is missing or no number
        /// </summary>
        public int Number(string parameter, int defaultValue)
        {
            int value;
            return int.TryParse(Parameters[parameter], out value) ? value : defaultValue;
        }
    }

    public class Response
    {
        public Response()
        {
            Status = 200;
            Headers = new Dictionary<string, string>();
        }

        public int Status { get; set; }
        public string ContentType { get; set; }
        public byte[] Body { get; set; }
        public Dictionary<string, string> Headers { get; private set; }

        public static Response Text(int status, string contentType, string text)
        {
            return new Response { Status = status, ContentType = contentType + "; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) };
        }

        public static Response Text(string contentType, string text)
        {
            return Text(200, contentType, text);
        }
    }
}
