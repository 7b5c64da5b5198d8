/*
 * Drives registered RPC components end to end in one process. Components register under a per-test
 * type ID in the current user's registry, send calls to each other's instance IDs and deregister
 * on dispose. Incoming calls land in unpack_ methods named after the method Guid. The tests cover
 * delivery, a reply reaching a registered wait, lookups before and after registration, explicit
 * deregistration, and pruning of instances whose process has exited.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using SYDENOR.Code.Extension.BusinessHelper;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.Shared.IPC;
using Xunit;

namespace SYDENOR.Tests.P006_007
{
    [RPCExport]
    public interface IEcho
    {
        [RPCMethod(EchoComponent.EchoMethod)]
        void Echo(string text, int count);
    }

    /// <summary>A component as the generator's receiving side is written: one unpacker per [RPCMethod]</summary>
    public class EchoComponent : RPCComponentSupport
    {
        /// <summary>
        /// The unpacker below is named from this Guid in lower case with dashes turned to
        /// underscores, and the tests expect Echo calls to arrive there, so the two change
        /// together.
        /// </summary>
        public const string EchoMethod = "0C0E1A2B-3C4D-4E5F-8061-7283940A5B6C";
        public readonly List<JArray> Received = new List<JArray>();
        private readonly Guid _typeID;

        public EchoComponent(Guid typeID)
            : base((IContainer) null)
        {
            _typeID = typeID;
        }

        public IRpcAPI API
        {
            get { return APIInstance; }
        }

        protected override Type GetInterfaceType()
        {
            return typeof (IEcho);
        }

        protected override void SetTypeIDs(Guid[] regGuids)
        {
            // Registers under the test's own type ID, so each test's instances and registry keys
            // are its own.
            regGuids[(byte) GuidIndex.CallerTypeID] = _typeID;
        }

        // ReSharper disable once InconsistentNaming
        public void unpack_0c0e1a2b_3c4d_4e5f_8061_7283940a5b6c(Guid[] guids, JArray parameters)
        {
            Received.Add(parameters);
        }
    }

    [RPCExport]
    public interface ICalc
    {
        [RPCMethod(CalcComponent.AddMethod)]
        void Add(int a, int b);
    }

    /// <summary>Server or client of <see cref="ICalc" />, as the generated Receiver and Sender are: the unpacker hands on</summary>
    public class CalcComponent : EchoComponent
    {
        public const string AddMethod = "5A1D2C3B-4E5F-4A6B-8C7D-9E0F1A2B3C4D";
        /// <summary>
        /// Decides what a received Add does: the server answers with the sum, the client ends a
        /// wait.
        /// </summary>
        public Action<CalcComponent, Guid[], JArray> OnAdd;

        public CalcComponent(Guid typeID)
            : base(typeID)
        {}

        protected override Type GetInterfaceType()
        {
            return typeof (ICalc);
        }

        // ReSharper disable once InconsistentNaming
        public void unpack_5a1d2c3b_4e5f_4a6b_8c7d_9e0f1a2b3c4d(Guid[] guids, JArray parameters)
        {
            OnAdd(this, guids, parameters);
        }
    }

    /// <summary>
    /// Shares an xUnit collection with the settings tests, so tests touching the registry and
    /// AppData do not run in parallel.
    /// </summary>
    [Collection("P006_007 registry and AppData")]
    public class RpcComponentTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets a fresh type ID and Dispose
        /// removes only its own keys.
        /// </summary>
        private Guid _typeID = Guid.NewGuid();

        public void Dispose()
        {
            // The false argument keeps deletion quiet when a test left no subtree behind.
            using (RegistryKey root = Registry.CurrentUser.OpenSubKey(@"Software\Local JSON RPC", true))
                root.DeleteSubKeyTree(_typeID.ToRegistryString(), false);
        }

        private EchoComponent NewRegistered()
        {
            var component = new EchoComponent(_typeID);
            // Registration happens at EndInit; until then the component exists but cannot be
            // reached.
            component.BeginInit();
            component.EndInit();
            return component;
        }

        /// <summary>
        /// Fills every slot of a call's Guid array: both instance IDs, the shared type ID on both
        /// sides, the Echo method and a fresh message ID.
        /// </summary>
        private Guid[] CallGuids(EchoComponent caller, EchoComponent callee)
        {
            var guids = GuidHelper.New();
            guids[(byte) GuidIndex.CallerID] = caller.InstanceID;
            guids[(byte) GuidIndex.CalleeID] = callee.InstanceID;
            guids[(byte) GuidIndex.CallerTypeID] = _typeID;
            guids[(byte) GuidIndex.CalleeTypeID] = _typeID;
            guids[(byte) GuidIndex.MethodID] = new Guid(EchoComponent.EchoMethod);
            guids[(byte) GuidIndex.MessageID] = Guid.NewGuid();
            return guids;
        }

        [Fact]
        public void L2_ComponentsRegisterCallEachOtherAndDeregister()
        {
            EchoComponent sender = NewRegistered(), receiver = NewRegistered();

            Assert.True(sender.IsRegistered && receiver.IsRegistered);
            // The directory groups running instances by type ID; both new instances must be listed
            // under this test's type, in any order.
            IList<Guid> running = RegistryDirectory.RunningInstances().Single(type => type.Key == _typeID).Value;
            Assert.Equal(new[] {sender.InstanceID, receiver.InstanceID}.OrderBy(id => id), running.OrderBy(id => id));

            // Only the callee's handler runs: the sender's list stays empty and the receiver gets
            // ["hello",3].
            sender.API.SendRPC(RPCMode.Call, "Echo", CallGuids(sender, receiver), "hello", 3);

            Assert.Empty(sender.Received);
            Assert.Equal("[\"hello\",3]", receiver.Received.Single().ToString(Newtonsoft.Json.Formatting.None));

            receiver.Dispose();
            Assert.Equal(new[] {sender.InstanceID}, RegistryDirectory.RunningInstances(ref _typeID));
            sender.Dispose();
            Assert.Empty(RegistryDirectory.RunningInstances(ref _typeID));
        }

        private CalcComponent NewCalc(Action<CalcComponent, Guid[], JArray> onAdd, bool register = true)
        {
            var component = new CalcComponent(_typeID) {OnAdd = onAdd};
            component.BeginInit();
            if (register)
                component.EndInit();
            return component;
        }

        private Guid[] AddGuids(EchoComponent client, EchoComponent server)
        {
            Guid[] guids = CallGuids(client, server);
            // Same routing as an Echo call with only the method Guid swapped, so the call reaches
            // the Add unpacker.
            guids[(byte) GuidIndex.MethodID] = new Guid(CalcComponent.AddMethod);
            return guids;
        }

        [Fact]
        public void ReplyReachesTheWaitingCaller()
        {
            // The server answers with a Result under the same Guids; for 2 and 40 it sends 42.
            var server = NewCalc((self, guids, p) => self.API.SendRPC(RPCMode.Result, "Add", guids, p[0].Value<int>() + p[1].Value<int>()));
            // The client completes a wait only if one exists, handing it the received value.
            var client = NewCalc((self, guids, p) => { if (self.SomeoneIsWaiting(guids)) self.RegisterWaitForMessage(guids).EndWait(p[0].Value<int>()); });
            Guid[] call = AddGuids(client, server);

            // Registered before sending, so that when the reply arrives the client's handler finds
            // someone waiting.
            var wait = client.RegisterWaitForMessage(call);
            client.API.SendRPC(RPCMode.Call, "Add", call, 2, 40);

            Assert.True(wait.Signal.WaitOne(1000));
            Assert.Equal(42, wait.ReturnItem);
            client.Dispose();
            server.Dispose();
        }

        [Fact]
        public void InstanceLookedUpBeforeItRegisteredIsFoundOnceItHas()
        {
            var reached = new List<JArray>();
            var server = NewCalc((self, guids, p) => reached.Add(p), false);
            var client = NewCalc(null);
            Guid[] call = AddGuids(client, server);

            // An unregistered callee cannot be reached, and the client's lookup fails with
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => client.API.SendRPC(RPCMode.Call, "Add", call, 1, 2));
            server.EndInit();
            // The same Guids now reach the server, so the failed lookup above was not kept.
            client.API.SendRPC(RPCMode.Call, "Add", call, 3, 4);

            Assert.Equal("[3,4]", reached.Single().ToString(Newtonsoft.Json.Formatting.None));
            server.Dispose();
            Assert.Throws<InvalidOperationException>(() => client.API.SendRPC(RPCMode.Call, "Add", call, 5, 6));
            client.Dispose();
        }

        [Fact]
        public void DeregisteredInstanceIsNoLongerReached()
        {
            EchoComponent sender = NewRegistered(), receiver = NewRegistered();
            Guid[] guids = CallGuids(sender, receiver);

            // Deregisters without Dispose: the component lives on but is no longer listed.
            receiver.API.DeregisterInstance();

            Assert.False(receiver.IsRegistered);
            Assert.Throws<InvalidOperationException>(() => sender.API.SendRPC(RPCMode.Call, "Echo", guids, "x", 1));
            Assert.Empty(receiver.Received);
            sender.Dispose();
            receiver.Dispose();
        }

        [Fact]
        public void InstanceOfADeadProcessIsNotRunningAndLeavesTheDirectory()
        {
            int deadProcessID;
            // 'true' exits at once; its ID, read after exit, names a process that no longer runs.
            using (Process process = Process.Start(new ProcessStartInfo("true") {UseShellExecute = false}))
            {
                process.WaitForExit();
                deadProcessID = process.Id;
            }
            var dead = new InstanceInfo {ProcessID = deadProcessID};
            Guid instanceID = Guid.NewGuid();
            // Writes an instance entry for the dead process straight into the registry, with no
            // component behind it.
            RegistryDirectory.Operate(ref _typeID, ref instanceID, (typeKey, instanceKey) =>
            {
                dead.Write(instanceKey);
                return true;
            });

            Assert.False(dead.IsRunning());
            Assert.True(new InstanceInfo {ProcessID = Process.GetCurrentProcess().Id}.IsRunning());
            // Listing running instances must skip the dead entry and, as the next check shows,
            // delete its key.
            Assert.Empty(RegistryDirectory.RunningInstances(ref _typeID));
            using (RegistryKey typeKey = Registry.CurrentUser.OpenSubKey(@"Software\Local JSON RPC\" + _typeID.ToRegistryString()))
                Assert.Empty(typeKey.GetSubKeyNames());
        }
    }
}
