/*
 * Defines a port as a transport protocol plus a 16-bit number.
 */
namespace SYDENOR.Code.Extension.NetworkHelper
{
    public enum IpTransportProtocol
    {
        Tcp,
        Udp
    }

    /// <summary>
    /// Default struct equality compares both fields.
    /// </summary>
    public struct Port
    {
        public Port(IpTransportProtocol protocol, ushort number)
        {
            Protocol = protocol;
            Number = number;
        }

        public IpTransportProtocol Protocol { get; }

        public ushort Number { get; }

        public static explicit operator ushort(Port port) { return port.Number; }

        /// <summary>
        /// The protocol is printed by name, e.g. Tcp/8080.
        /// </summary>
        public override string ToString() { return string.Format("{0}/{1:d}", Protocol, Number); }
    }
}
