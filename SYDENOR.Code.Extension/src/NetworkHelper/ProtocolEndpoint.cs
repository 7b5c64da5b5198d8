/*
 * Pairs an IP address with a protocol-qualified port as an immutable endpoint.
 */
using System.Net;

namespace SYDENOR.Code.Extension.NetworkHelper
{
    public class ProtocolEndpoint
    {
        public ProtocolEndpoint(IPAddress address, Port port)
        {
            Address = address;
            Port = port;
        }

        public IPAddress Address { get; }

        public Port Port { get; }
    }
}
