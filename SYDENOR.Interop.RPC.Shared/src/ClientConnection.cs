/*
 * Gives a design-time component an RPC connection. Subclasses supply an interface type and type
 * IDs. Register fills a six-slot Guid array, putting the random instance ID in the CallerID slot,
 * and hands it to Reflexion.InitRPCIface, which returns the IRpcAPI that the component then holds
 * and disposes. The ISupportInitialize pair sets the order of calls: BeginInit creates the map of
 * pending waits keyed by message ID, and EndInit registers unless the component is designing.
 * InstanceMethodPair is a value key that combines an instance Guid with a method Guid.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Interop.RPC.Shared.Infrastructure;

namespace SYDENOR.Interop.RPC.Shared
{
    public struct InstanceMethodPair
    {
        private readonly Guid _instance;
        private readonly Guid _method;

        public InstanceMethodPair(ref Guid instance, ref Guid method)
        {
            _instance = instance;
            _method = method;
        }

        public override int GetHashCode()
        {
            // Mixes with 17 and 23 as (17*23 + instance hash)*23 + method hash, so the same two
            // Guids swapped between the fields usually hash differently.
            int hash = 17;
            hash = (hash*23) + _instance.GetHashCode();
            return (hash*23) + _method.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            InstanceMethodPair pair;
            // Equal only to another InstanceMethodPair whose instance and method Guids both match.
            if (obj.IsAs(out pair))
                return _instance == pair._instance && _method == pair._method;

            return false;
        }
    }

    /// <summary>Use this if you need to networking at design time</summary>
    public class RPCComponentSupport : Component, IRPCComponent
    {
        #region IDisposable Members

        private bool _isDisposed;
        private bool _isRegisterPending;
        protected IRpcAPI APIInstance;

        private ConcurrentDictionary<Guid, WaitData> _waitDataMap;

        /// <summary>if you need to call any data from your server you have to instantiate, for you are not able to use Unity etc...</summary>
        protected RPCComponentSupport(IContainer paramContainer)
        {
            if (null != paramContainer)
                paramContainer.Add(this);

            // Each component gets a fresh random ID, which Register later places in the CallerID
            // slot.
            InstanceID = Guid.NewGuid();
            IsDesigning = DesignMode;
        }

        ~RPCComponentSupport()
        {
            Dispose(false);
        }

        #endregion

        #region IRPCComponent Members

        public Guid InstanceID { get; private set; }

        public void Register()
        {
            // Once Register has run, later calls return at once.
            if (_isRegisterPending)
                return;

            Guid[] guids = GuidHelper.New();
            // Slot 0 (CallerID) carries this component's ID, and SetTypeIDs must then fill the
            // type slots. Both overrides below throw NotImplementedException unless a subclass
            // replaces them, so Register fails without them.
            guids[(byte) GuidIndex.CallerID] = InstanceID;
            SetTypeIDs(guids);
            lock (this)
            {
                APIInstance = Reflexion.InitRPCIface(this, guids, GetInterfaceType());
                _isRegisterPending = true;
            }
        }

        #endregion

        protected virtual Type GetInterfaceType()
        {
            throw new NotImplementedException("You have to override this method");
        }

        protected virtual void SetTypeIDs(Guid[] regGuids)
        {
            throw new NotImplementedException("You have to override this method");
        }

        public bool IsRegistered
        {
            // False before Register and after Dispose, since both leave APIInstance null.
            get { return APIInstance != null && APIInstance.IsRegistered; }
        }

        [Browsable(false)]
        public bool IsDesigning { get; private set; }

        protected override bool CanRaiseEvents
        {
            get { return true; }
        }

        protected RPCComponentSupport()
        {
            InstanceID = Guid.NewGuid();
            // Parameterless construction always counts as designing, so EndInit never registers
            // such a component.
            IsDesigning = true;
        }

        #region ISupportInitialize Members

        /// <summary>
        ///     Called at a very early stage on the designer logic - i.e. we need to influence the IDE based on some of our
        ///     particlarities...
        /// </summary>
        public void BeginInit()
        {
            // Without this call the map stays null: SomeoneIsWaiting then returns false and
            // RegisterWaitForMessage throws NotSupportedException. The map uses concurrency level
            // 3 and initial capacity 20.
            _waitDataMap = new ConcurrentDictionary<Guid, WaitData>(3, 20);
        }

        public void EndInit()
        {
            if (!IsDesigning)
                Register();
        }

        protected override void Dispose(bool isDisposing)
        {
            // The flag makes a second Dispose a no-op. The finalizer path (isDisposing false) only
            // drops the APIInstance reference without disposing it.
            if (_isDisposed) return;
            _isDisposed = true;

            try
            {
                if (isDisposing && APIInstance != null)
                    APIInstance.Dispose();
            }
            catch (Exception exception)
            {
                // Failures while disposing the API are logged when ProgramState.Logger is set and
                // otherwise swallowed, so the base dispose still runs.
                var log = ProgramState.Logger;
                if (null != log)
                    log.Log(this, exception);
            }
            APIInstance = null;
            base.Dispose(isDisposing);
        }

        #endregion

        public bool SomeoneIsWaiting(Guid[] guids)
        {
            // Reads the MessageID slot, index 5 of the Guid array.
            Guid messageID = guids[(byte) GuidIndex.MessageID];
            return SomeoneIsWaiting(ref messageID);
        }

        public bool SomeoneIsWaiting(ref Guid messageID)
        {
            return _waitDataMap != null && _waitDataMap.ContainsKey(messageID);
        }

        public WaitData RegisterWaitForMessage(Guid[] guids)
        {
            Guid messageID = guids[(byte) GuidIndex.MessageID];
            return RegisterWaitForMessage(ref messageID);
        }

        private WaitData RegisterWaitForMessage(ref Guid messageID)
        {
            if (_waitDataMap == null)
                throw new NotSupportedException("This class does not support synchronization!");

            // If a wait for this message ID already exists, the update delegate keeps it, so
            // repeated registrations share one WaitData and the newly built one is discarded.
            return _waitDataMap.AddOrUpdate(messageID, new WaitData(),
                (pGuid, pOld) => pOld);
        }
    }
}
