/*
 * Starts SimpleHttpServer instances on loopback or on any address and fetches pages through
 * HttpWebRequest with Basic credentials. The server tests check the start page, the icon, the
 * error page, not-found answers and choice by Accept header. The later tests check the free-port
 * search of TcpIp's used-port map against reservations without starting a server. StartServer, Get
 * and Body are shared by the server tests, and each test builds its own server.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using SYDENOR.Code.Extension.HttpHelper;
using SYDENOR.Code.Extension.NetworkHelper;
using Xunit;

namespace SYDENOR.Tests.P001_Http
{
    public class SimpleHttpServerTests
    {
        /// <summary>
        /// This is the smallest IHttpContent the start page and error handlers can return; the
        /// tests expect its Text as the response body.
        /// </summary>
        private class Page : IHttpContent
        {
            public Page(string text) { Text = text; }
            public string Text { get; }
        }

        // Basic authentication: Mono's listener marks only authenticated requests as such (Windows auth is not there).
        private static SimpleHttpServer StartServer(StartPageHandler startPage, IPAddress address = null)
        {
            // The reservation asks for one TCP port starting at 41000, not exclusively. When that
            // port is taken the search moves to a higher free one, so Get reads the chosen port
            // from Endpoints instead of assuming 41000.
            var server = new SimpleHttpServer(SystemIcons.Application, AuthenticationSchemes.Basic,
                new EndpointReservation(address ?? IPAddress.Loopback, new Port(IpTransportProtocol.Tcp, 41000), 1u, false, null));
            // The second handler receives the exception the start page threw and builds the error
            // page from its Message; the error test expects that page with status 500.
            server.StartAsync(startPage, (s, e) => new Page("<p>failed: " + e.Message + "</p>"));
            return server;
        }

        private static HttpWebResponse Get(SimpleHttpServer server, string path, string accept, string host = null)
        {
            ProtocolEndpoint endpoint = server.Endpoints[0];
            // The URL uses the first endpoint's address and port. A host name can replace the
            // address to reach a server bound to any address by name.
            var request = (HttpWebRequest)WebRequest.Create(string.Format("http://{0}:{1}{2}", host ?? endpoint.Address.ToString(), endpoint.Port.Number, path));
            request.Accept = accept;
            request.Timeout = 10000;
            request.KeepAlive = false; // the server leaves page responses open
            // Credentials are sent up front on every request instead of waiting for a challenge.
            request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("user:secret"));
            try { return (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { return (HttpWebResponse)e.Response; }
        }

        private static string Body(HttpWebResponse response)
        {
            // UTF-8 decoding is needed for the non-ASCII start page text to compare equal.
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        [Fact]
        public void ServesStartPageFaviconAndErrorPageOnFreeLoopbackPort()
        {
            bool fail = false;
            // The lambda reads fail at request time, so setting it later makes the same running
            // server answer with the error page.
            SimpleHttpServer server = StartServer(s => fail ? throw new InvalidOperationException("broken") : new Page("<h1>Grüße</h1>"));
            Assert.Equal(IPAddress.Loopback, server.Endpoints[0].Address);

            using (HttpWebResponse page = Get(server, "/", "text/html"))
            {
                Assert.Equal(HttpStatusCode.OK, page.StatusCode);
                Assert.StartsWith("text/html", page.ContentType);
                Assert.Equal("<h1>Grüße</h1>", Body(page));
            }

            using (HttpWebResponse icon = Get(server, "/favicon.ico", "*/*"))
            {
                Assert.Equal(HttpStatusCode.OK, icon.StatusCode);
                Assert.NotNull(icon.Headers[HttpResponseHeader.Expires]);
                var bytes = new MemoryStream();
                icon.GetResponseStream().CopyTo(bytes);
                // Only the first four bytes of the icon body are compared with a fixed prefix.
                Assert.Equal(new byte[] { 0, 0, 1, 0 }, new ArraySegment<byte>(bytes.ToArray(), 0, 4));
            }

            fail = true;
            using (HttpWebResponse error = Get(server, "/", "text/html"))
            {
                Assert.Equal(HttpStatusCode.InternalServerError, error.StatusCode);
                Assert.Equal("<p>failed: broken</p>", Body(error));
            }
        }

        [Fact]
        public void StartPageGoesToTheClientWhoseMostPreferredKnownTypeIsHtml()
        {
            SimpleHttpServer server = StartServer(s => new Page("start"));
            // The first entry, image/webp, is passed over and the start page is still served, so
            // it does not count as a known type. Of the rest, html at the default q of 1.0
            // outranks json at 0.5.
            using (HttpWebResponse page = Get(server, "/", "image/webp, application/json;q=0.5, text/html"))
                Assert.Equal("start", Body(page));
        }

        [Fact]
        public void OtherRequestsAreAnsweredNotFound()
        {
            SimpleHttpServer server = StartServer(s => new Page("start"));
            using (HttpWebResponse missing = Get(server, "/missing", "text/html"))
                Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
            // Asking for the root with only JSON acceptable gives 404, just as a path other than
            // "/" does.
            using (HttpWebResponse json = Get(server, "/", "application/json"))
                Assert.Equal(HttpStatusCode.NotFound, json.StatusCode);
        }

        [Theory]
        [InlineData("localhost")]
        [InlineData("127.0.0.1")]
        public void ServerOnAnyAddressAnswersEveryHostName(string host)
        {
            // Binding to IPAddress.Any lets a request reach the server through both the name and
            // the numeric loopback address.
            SimpleHttpServer server = StartServer(s => new Page("start"), IPAddress.Any);
            using (HttpWebResponse page = Get(server, "/", "text/html", host))
                Assert.Equal("start", Body(page));
        }

        /// <summary>
        /// The columns are the used ports, the wished port, the number of consecutive ports, the
        /// exclusive flag, whether a port is found and the expected port number. In the second row
        /// 8080 is free but 8081 is used, so two consecutive ports cannot start at 8080 and the
        /// result is 8082. In the fourth row an exclusive wish for a free port gets exactly that
        /// port.
        /// </summary>
        [Theory]
        [InlineData(new ushort[] { 8080 }, 8080, 1u, false, true, 8081)]          // used port skipped
        [InlineData(new ushort[] { 8081 }, 8080, 2u, false, true, 8082)]          // needs two consecutive free ports
        [InlineData(new ushort[] { 8080 }, 8080, 1u, true, false, 0)]             // exclusive wish: no other port
        [InlineData(new ushort[] { 8081 }, 8080, 1u, true, true, 8080)]
        [InlineData(new ushort[] { 65535 }, 65535, 1u, false, false, 0)]         // nothing above the last port
        public void FreePortSearchFollowsTheReservation(ushort[] used, int wished, uint count, bool exclusive, bool found, int expected)
        {
            var map = TcpIp.UsedLocalPorts(Array.ConvertAll(used, number => new IPEndPoint(IPAddress.Loopback, number)));
            var reservation = new EndpointReservation(IPAddress.Loopback, new Port(IpTransportProtocol.Tcp, (ushort)wished), count, exclusive, null);

            Assert.Equal(found, map.TryFindFreePort(reservation, out Port port));
            // Rows that find nothing expect 0, so the out port converts to 0 on failure.
            Assert.Equal(expected, (ushort)port);
        }

        [Fact]
        public void ListeningPortCountsAsUsed()
        {
            // Port 0 lets the system pick a free port, which is then wished for exclusively.
            // ActiveConnections must report the listening socket for the search to fail.
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var port = (ushort)((IPEndPoint)listener.LocalEndpoint).Port;
                var reservation = new EndpointReservation(IPAddress.Loopback, new Port(IpTransportProtocol.Tcp, port), 1u, true, null);
                Assert.False(TcpIp.UsedLocalPorts(TcpIp.ActiveConnections()).TryFindFreePort(reservation, out Port _));
            }
            finally { listener.Stop(); }
        }
    }
}
