/*
 * Reads this machine's local TCP endpoints and builds a map of used TCP ports from them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace SYDENOR.Code.Extension.NetworkHelper
{
    public static class TcpIp
    {
        /// <summary> The local endpoints of this machine's TCP connections and TCP listeners. </summary>
        public static IEnumerable<IPEndPoint> ActiveConnections()
        {
            IPGlobalProperties properties = IPGlobalProperties.GetIPGlobalProperties();
            // Connections and listeners are concatenated, so a port may appear twice.
            return properties.GetActiveTcpConnections().Select(connection => connection.LocalEndPoint)
                             .Concat(properties.GetActiveTcpListeners());
        }

        public static UsedPortMap UsedLocalPorts(IEnumerable<IPEndPoint> connections)
        {
            // Addresses are dropped and every port is tagged TCP.
            return new UsedPortMap(connections.Select(endPoint => new Port(IpTransportProtocol.Tcp, (ushort)endPoint.Port)));
        }
    }
}
