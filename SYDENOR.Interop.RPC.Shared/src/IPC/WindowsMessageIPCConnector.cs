/*
 * Connects one local object to the process-wide IPCDispatcher. AddListener only collects handlers
 * per method guid. RegisterInstance then copies them into the dispatcher's handler table, keyed by
 * instance guid plus method guid, and announces the instance. DeregisterInstance removes the
 * entries for the current listener guids and withdraws the instance. Handlers added after
 * RegisterInstance stay local until the next registration. SendRPC packs its arguments into a JSON
 * array inside a Request or Reply and hands it to the same dispatcher. Dispose only deregisters.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SYDENOR.Interop.RPC.Shared.JSON;

namespace SYDENOR.Interop.RPC.Shared.IPC
{
    /// <summary>
    ///     Default <see cref="IRpcAPI" />: registers one instance in the <see cref="RegistryDirectory" /> and its listeners
    ///     at the <see cref="IPCDispatcher" />, which delivers the calls
    /// </summary>
    public class WindowsMessageIPCConnector : IRpcAPI
    {
        /// <summary>
        /// Keyed by method guid; adding a guid again replaces its handler.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, RPCHandler> _listeners = new ConcurrentDictionary<Guid, RPCHandler>();
        /// <summary>
        /// Copy of the guids given to RegisterInstance; null means not registered, which
        /// IsRegistered and DeregisterInstance test.
        /// </summary>
        private Guid[] _guids;

        public void AddListener(ref Guid methodID, RPCHandler handler)
        {
            _listeners[methodID] = handler;
        }

        public void SendRPC(RPCMode rpc, string method, Guid[] guids, params object[] parameters)
        {
            var args = new JArray(parameters.Select(parameter => null == parameter
                ? JValue.CreateNull()
                : JToken.FromObject(parameter)));
            // RPCMode.Call sends a Request carrying the method name; any other mode sends a Reply
            // whose Result is the argument array, so method is unused then.
            IMessage message = RPCMode.Call == rpc
                ? (IMessage) new Request {Method = method, Parameters = args, Id = guids.ToJSONObject()}
                : new Reply {Result = args, Id = guids.ToJSONObject()};
            IPCDispatcher.Instance.SendRPC(message, guids);
        }

        public void RegisterInstance(Guid[] guids)
        {
            // Both guids are read before the dispatcher is touched, so if either read throws,
            // nothing has been registered.
            Guid instanceID = guids.ThrowIfEmpty(GuidIndex.CallerID);
            Guid typeID = guids.ThrowIfEmpty(GuidIndex.CallerTypeID);
            foreach (var listener in _listeners)
            {
                Guid methodID = listener.Key;
                IPCDispatcher.Instance.Handlers[new InstanceMethodPair(ref instanceID, ref methodID)] = listener.Value;
            }
            IPCDispatcher.Instance.RegisterInstance(ref typeID, ref instanceID);
            // Cloned so that later changes to the caller's array cannot change which entries
            // DeregisterInstance removes.
            _guids = (Guid[]) guids.Clone();
        }

        /// <summary>The guids this instance is registered with; empty when it is not</summary>
        public IList<Guid> RegisteredGuids
        {
            get { return Array.AsReadOnly(_guids ?? new Guid[0]); }
        }

        public bool IsRegistered
        {
            get { return null != _guids; }
        }

        public void DeregisterInstance()
        {
            if (null == _guids)
                return;
            Guid instanceID = _guids[(byte) GuidIndex.CallerID];
            Guid typeID = _guids[(byte) GuidIndex.CallerTypeID];
            foreach (Guid listener in _listeners.Keys)
            {
                Guid methodID = listener;
                RPCHandler removed;
                IPCDispatcher.Instance.Handlers.TryRemove(new InstanceMethodPair(ref instanceID, ref methodID), out removed);
            }
            IPCDispatcher.Instance.DeregisterInstance(ref typeID, ref instanceID);
            // Cleared last, so a second call, or Dispose after an explicit deregistration, stops
            // at the null check.
            _guids = null;
        }

        public void Dispose()
        {
            DeregisterInstance();
        }
    }
}
