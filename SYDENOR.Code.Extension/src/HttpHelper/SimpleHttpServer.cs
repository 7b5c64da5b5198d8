/*
 * A small HttpListener-based server. The constructor turns each wished reservation into a free
 * local port and registers one URL prefix per reserved endpoint. StartAsync stores the page
 * handlers, starts listening and begins the first asynchronous accept. Each callback immediately
 * queues the next accept, then answers the current request: 401 when unauthenticated, the favicon,
 * the start page for an HTML GET of "/", 404 otherwise, or an error page with 500 when the start
 * handler throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.NetworkHelper;

namespace SYDENOR.Code.Extension.HttpHelper
{
    public class SimpleHttpServer
    {
        private readonly Icon _favicon;
        /// <summary>
        /// These wishes are kept so that ReservePorts can enumerate them during construction.
        /// </summary>
        private readonly EndpointReservation[] _reservations;

        private readonly IReadOnlyArray<ProtocolEndpoint> _endpoints;
        
        private readonly HttpListener _httpListener;
        
        private StartPageHandler _startPageHandler;
        private ErrorPageHandler _errorPageHandler;

        public SimpleHttpServer( Icon favicon, params EndpointReservation[] reservations ): this(favicon, AuthenticationSchemes.IntegratedWindowsAuthentication, reservations) { }

        public SimpleHttpServer( Icon favicon, AuthenticationSchemes schemes,params EndpointReservation[] reservations )
        {
            _favicon = favicon;
            
            // With no reservations, one default reservation on any address and TCP port 80 is
            // used.
            _reservations = reservations != null && reservations.Length > 0 ? reservations : new[] { new EndpointReservation(IPAddress.Any, new Port(IpTransportProtocol.Tcp, 80), 1u, false, null) };
            
            _httpListener = new HttpListener();

            // Reserve a free port for each wished reservation:
            _endpoints = ReservePorts().AsReadOnlyArray(false);               
            
            foreach ( string prefix in Prefixes(_endpoints) )
                _httpListener.Prefixes.Add(prefix);

            _httpListener.AuthenticationSchemes = schemes;
        }
        
        public IAsyncResult StartAsync(StartPageHandler startPageHandler, ErrorPageHandler errorPageHandler)
        {
            // The handlers are assigned before Start, so the first callback already sees them.
            _startPageHandler = startPageHandler;
            _errorPageHandler = errorPageHandler;

            _httpListener.Start();
            // The returned IAsyncResult covers only the first accept; later accepts are chained
            // inside ListenerCallback.
            return BeginHttpContext(_httpListener);
        }

        private IAsyncResult BeginHttpContext( HttpListener listener ) { return listener.BeginGetContext(ListenerCallback, listener); }

        private void ListenerCallback( IAsyncResult asyncResult )
        {
            try
            {
                //cultures for web server threads:
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
            
                var listener = (HttpListener)asyncResult.AsyncState;
                
                // Queuing the next accept before EndGetContext lets requests be served
                // concurrently. It also keeps the loop alive when this context fails.
                BeginHttpContext(listener); // the next receive starts even if this context fails
                
                HttpListenerContext context = listener.EndGetContext(asyncResult);
                
                HttpListenerRequest request = context.Request;
                HttpListenerResponse response = context.Response;
                if ( context.User != null && context.User.Identity.IsAuthenticated ) // as request.IsAuthenticated on .NET (always false on Mono)
                {
                    if ( request.Url.AbsolutePath == "/favicon.ico" )
                    {
                        response.StatusCode = (int)HttpStatusCode.OK;
                        // The icon may be cached until the end of the next day.
                        response.Headers.AddExpireDate( DateTime.Today.AddDays(1.0) );
                        var iconBytes = new MemoryStream(); // Mono's Icon.Save needs a seekable stream
                        _favicon.Save(iconBytes);
                        iconBytes.WriteTo(response.OutputStream);
                        response.Close();
                        return;
                    }
    
                    var broker = new RequestBroker(request);
                    
                    try
                    {
                        RequestType requestType = broker.RequestType;
                        // Only the first accepted MIME type is compared, so a client that lists
                        // HTML second gets 404 for "/".
                        if ( requestType == RequestType.Get && broker.AcceptedTypes.FirstOrDefault() == MimeType.Html && broker.Path == "/" )
                        {
                            //current page:
                            IHttpContent content = _startPageHandler(this);

                            response.WriteUtf8Text(content, (int)HttpStatusCode.OK, null);
                            return;
                        }

                        response.StatusCode = (int)HttpStatusCode.NotFound;
                        response.Close();
                    }
                    catch ( Exception e )
                    {
                        response.StatusCode = (int)HttpStatusCode.InternalServerError;

                        // The error handler receives the exception from the start handler or from
                        // writing its response.
                        IHttpContent content = _errorPageHandler(this, e);

                        response.WriteUtf8Text(content, (int)HttpStatusCode.InternalServerError, null);
                    }
                }
                else
                {
                    response.StatusCode = (int)HttpStatusCode.Unauthorized;
                    response.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public IReadOnlyArray<ProtocolEndpoint> Endpoints { get { return _endpoints; } }

        private IEnumerable<ProtocolEndpoint> ReservePorts() { return ReservePorts(Extension.NetworkHelper.TcpIp.UsedLocalPorts(Extension.NetworkHelper.TcpIp.ActiveConnections())); }

        [Pure]
        private IEnumerable<ProtocolEndpoint> ReservePorts( UsedPortMap usedPorts )
        {
            // Each wish is checked against the same map of used ports, built from the active TCP
            // connections when ReservePorts is first enumerated.
            foreach ( EndpointReservation wishedReservation in _reservations )
                //for each wish try to get a reservation, and:
                if ( usedPorts.TryFindFreePort(wishedReservation, out Port port) )
                    //yield the detailed port-wish:
                    yield return new ProtocolEndpoint(wishedReservation.Address, port);
        }

        [Pure]
        public IEnumerable<string> Prefixes(IEnumerable<ProtocolEndpoint> reservedEndpoints) { return reservedEndpoints.Select(reserved => string.Format("http://{0}:{1:d}/", IPAddress.Any.Equals(reserved.Address) ? "+" : reserved.Address.ToString(), (ushort)reserved.Port)); }
    }
}
