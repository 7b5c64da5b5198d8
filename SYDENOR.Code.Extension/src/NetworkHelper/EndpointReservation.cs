using System.Net;

namespace SYDENOR.Code.Extension.NetworkHelper
{
    /// <summary> A wish for <see cref="Count"/> consecutive free ports, starting at <see cref="Port"/>; unless
    /// <see cref="Exclusive"/>, a higher free port may be given instead of the wished one. </summary>
    public class EndpointReservation
    {
        /// <summary>
        /// Nothing is validated here; a count of 0 or a null address is stored as given. Tag is
        /// carried for the caller and is never read by this class.
        /// </summary>
        public EndpointReservation(IPAddress address, Port port, uint count, bool exclusive, object tag)
        {
            Address = address;
            Port = port;
            Count = count;
            Exclusive = exclusive;
            Tag = tag;
        }

        public IPAddress Address { get; }

        public Port Port { get; }

        public uint Count { get; }

        public bool Exclusive { get; }

        public object Tag { get; }
    }
}
