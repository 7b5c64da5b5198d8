/*
 * Contract of the transport dispatcher: handlers per instance and method pair, Guid array
 * verification, sending messages, and registering or deregistering instances by type and instance
 * ID.
 */
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using SYDENOR.Interop.RPC.Shared.JSON;

namespace SYDENOR.Interop.RPC.Shared.JsonRpc
{
    public interface IMessageDispatcher
    {
        ConcurrentDictionary<InstanceMethodPair, RPCHandler> Handlers {get;}
        void VerifyGuids(Guid[] guids);
        void SendRPC(IMessage message, Guid[] guids);
        void RegisterInstance(ref Guid typeID, ref Guid instanceID);
        void DeregisterInstance(ref Guid typeID, ref Guid instanceID);
    }
}
