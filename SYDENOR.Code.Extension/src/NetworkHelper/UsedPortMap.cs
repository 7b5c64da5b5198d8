using System;
using System.Collections.Generic;
using System.Linq;

namespace SYDENOR.Code.Extension.NetworkHelper
{
    public class UsedPortMap
    {
        private readonly HashSet<Port> _used;

        public UsedPortMap(IEnumerable<Port> usedPorts) { _used = new HashSet<Port>(usedPorts); }

        private bool IsUsed(Port port) { return _used.Contains(port); }

        /// <summary> Finds the first port at or above the wished one that starts <c>Count</c> unused ports
        /// (only the wished port itself, if the reservation is exclusive). </summary>
        public bool TryFindFreePort(EndpointReservation reservation, out Port port)
        {
            // A count of zero is treated as a run of one port.
            uint count = reservation.Count > 0 ? reservation.Count : 1u;
            // The last allowed start keeps the whole run within 0..65535. A count of 3 gives
            // 65533. An exclusive reservation tries only the wished port, and none at all if its
            // run would pass 65535.
            long last = Math.Min(reservation.Exclusive ? reservation.Port.Number : ushort.MaxValue, ushort.MaxValue + 1L - count);
            for (uint first = reservation.Port.Number; first <= last; first++)
                if (Enumerable.Range((int)first, (int)count).All(n => !IsUsed(new Port(reservation.Port.Protocol, (ushort)n))))
                {
                    port = new Port(reservation.Port.Protocol, (ushort)first);
                    return true;
                }
            // No run was found, so the result is false and port is default.
            port = default(Port);
            return false;
        }
    }
}
