/*
 * Routes RPC requests and replies to handlers keyed by instance and method. SendRPC finds the
 * target instance through the registry directory. If the target runs in this process and
 * AppDomain, SendRPC calls Dispatch directly; otherwise it sends the JSON through DispatcherWindow
 * to the target's window. Dispatch parses a message, picks the handler and passes it the request
 * parameters or the reply result.
 */
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using SYDENOR.Interop.RPC.Shared.JSON;
using SYDENOR.Interop.RPC.Shared.JsonRpc;
using SYDENOR.Interop.RPC.Shared.Logging;

namespace SYDENOR.Interop.RPC.Shared.IPC
{
    /// <summary>
    ///     Delivers RPC messages of this process: to an instance of this process directly, to another process through
    ///     WM_COPYDATA to its dispatcher window (Windows only)
    /// </summary>
    public class IPCDispatcher : IMessageDispatcher
    {
        public static readonly IPCDispatcher Instance = new IPCDispatcher();

        /// <summary>
        /// The window is created on first use and only on Windows NT; elsewhere Value is null and
        /// the handle reads as zero.
        /// </summary>
        private static readonly Lazy<DispatcherWindow> Window = new Lazy<DispatcherWindow>(() =>
            Environment.OSVersion.Platform == PlatformID.Win32NT ? new DispatcherWindow(DispatcherWindowName) : null);

        private static ILogger _rpcLogger;

        private readonly ConcurrentDictionary<InstanceMethodPair, RPCHandler> _handlers =
            new ConcurrentDictionary<InstanceMethodPair, RPCHandler>();

        private IPCDispatcher()
        {}

        public static ILogger RpcLogger
        {
            // An explicitly set logger wins, then the program's logger. Only when both are missing
            // is a console logger created and kept, and from then on it is used even if a program
            // logger appears later.
            get { return _rpcLogger ?? ProgramState.Logger ?? (_rpcLogger = new ConsoleLogging()); }
            set { _rpcLogger = value; }
        }

        /// <summary>The window that receives WM_COPYDATA; <see cref="IntPtr.Zero" /> where there is none</summary>
        public static IntPtr DispatcherWindowHandle
        {
            get { return Window.Value != null ? Window.Value.Handle : IntPtr.Zero; }
        }

        public static string DispatcherWindowName
        {
            // The name ends with the process ID, so process 4120 gets
            // SYDENOR.Interop.RPC.Dispatcher.4120.
            get { return "SYDENOR.Interop.RPC.Dispatcher." + DispatcherHelper.CurrentProcessID; }
        }

        /// <summary>Port of the HTTP transport; 0: this process has none</summary>
        public static int DispatcherHttpPort { get; set; }

        public ConcurrentDictionary<InstanceMethodPair, RPCHandler> Handlers
        {
            get { return _handlers; }
        }

        public void VerifyGuids(Guid[] guids)
        {
            guids.ThrowIfEmpty(GuidIndex.CalleeID);
            guids.ThrowIfEmpty(GuidIndex.CalleeTypeID);
            guids.ThrowIfEmpty(GuidIndex.MethodID);
        }

        public void SendRPC(IMessage message, Guid[] guids)
        {
            VerifyGuids(guids);
            // a reply goes back to the caller
            bool isReply = message is Reply;
            // Only the index changes: a reply reads the caller slots and a request the callee
            // slots, while VerifyGuids above checks the callee slots in both cases.
            Guid calleeTypeID = guids.ThrowIfEmpty(isReply ? GuidIndex.CallerTypeID : GuidIndex.CalleeTypeID);
            Guid calleeID = guids.ThrowIfEmpty(isReply ? GuidIndex.CallerID : GuidIndex.CalleeID);
            InstanceInfo info = RegistryDirectory.RunningInstance(ref calleeTypeID, ref calleeID);
            if (!info.IsRunning())
                throw new InvalidOperationException(string.Format("Instance {0} is not running", calleeID));
            // Only the same process and the same AppDomain dispatch in place; another AppDomain of
            // this process still goes through the target's window.
            if (info.ProcessID == DispatcherHelper.CurrentProcessID && info.AppDomainID == AppDomain.CurrentDomain.Id)
                Dispatch(message.ToJObject());
            else
                DispatcherWindow.Send(info.WindowHandle, message.ToJSON());
        }

        /// <summary>Calls the handler of the addressed instance and method with the message's parameters</summary>
        public void Dispatch(JObject obj)
        {
            var parser = new MessageParser(obj);
            if (parser.Output == MessageParser.RPC.Invalid || parser.Guids == null)
                throw new ArgumentException("Neither a request nor a reply: " + obj, "obj");

            // Mirrors SendRPC: a reply is looked up under the caller's ID, the instance that sent
            // the original request.
            Guid calleeID = parser.Guids[(byte) (parser.Output == MessageParser.RPC.Reply ? GuidIndex.CallerID : GuidIndex.CalleeID)];
            Guid methodID = parser.Guids[(byte) GuidIndex.MethodID];
            RPCHandler handler;
            // A missing pair throws rather than doing nothing, so a handler must be registered
            // before calls for that method arrive.
            if (!Handlers.TryGetValue(new InstanceMethodPair(ref calleeID, ref methodID), out handler))
                throw new InvalidOperationException(string.Format("No handler for method {0} of instance {1}",
                    methodID, calleeID));

            // A reply whose result is not a JSON array reaches the handler as null because of the
            // as cast.
            handler(parser.Guids,
                parser.Output == MessageParser.RPC.Request ? parser.Request.Parameters : parser.Reply.Result as JArray);
        }

        public void RegisterInstance(ref Guid typeID, ref Guid instanceID)
        {
            RegistryDirectory.Operate(ref typeID, ref instanceID, RegistryDirectory.Insert);
        }

        public void DeregisterInstance(ref Guid typeID, ref Guid instanceID)
        {
            RegistryDirectory.Operate(ref typeID, ref instanceID, RegistryDirectory.Delete);
        }
    }
}
