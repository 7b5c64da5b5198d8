using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;

namespace SYDENOR.Interop.RPC.Shared
{
    /// <summary>
    /// This Guid is the interface's COM identity. Changing it means COM clients bound to the old
    /// value no longer find the interface.
    /// </summary>
    [Guid("C6D20D0A-785B-41ED-B381-217D9B231662")]
    public interface IRpcAPI : IDisposable
    {
        /// <summary>Adds a callback</summary>
        /// <param name="handler">
        ///     <see cref="RPCHandler" />
        /// </param>
        void AddListener(ref Guid methodID, RPCHandler handler);

        /// <summary>Calls a method on the actual RPC transport layer</summary>
        void SendRPC(RPCMode rpc, string method, Guid[] guids, params object[] parameters);

        /// <summary>Registers this very instance at the underyling RPC RegistryDirectory</summary>
        void RegisterInstance(Guid[] guids);

        /// <summary>All known instances' <see cref="Guid" />s</summary>
        IList<Guid> RegisteredGuids { get; }

        bool IsRegistered { get; }

        /// <summary>De-Registers</summary>
        void DeregisterInstance();
    }
}
