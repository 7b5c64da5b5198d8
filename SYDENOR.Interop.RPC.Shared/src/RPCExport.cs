/*
 * Marks interfaces whose RPC methods can be exported and turns such an interface into a registered
 * connection. InitRPCIface checks for an enabled RPCExport attribute, obtains an IRpcAPI and binds
 * one handler per RPC method to the instance. It then registers the instance with its Guid array.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.Attribute;
using SYDENOR.Code.Extension.TypeHelper;
using SYDENOR.Interop.RPC.Shared.IPC;

namespace SYDENOR.Interop.RPC.Shared
{
    [AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
    [Guid("2018BE25-A20C-407B-961A-A7FF2BB70104")]
    public class RPCExportAttribute : Attribute
    {
        public RPCExportAttribute()
            : this(true)
        {}

        public RPCExportAttribute(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }
    }

    public static class Reflexion
    {
        public static IRpcAPI InitRPCIface(object instance, Guid[] guids, Type ifaceType)
        {
            if (ifaceType.IsRPCExport())
                return ifaceType.GetRPCQueueInstance(instance, guids);

            throw new ArgumentException(string.Format("{0} does not support: {1}", instance, ifaceType), "instance");
        }

        private static bool IsRPCExport(this Type ifaceType)
        {
            var findAttribut = ifaceType.GetCustomAttributes(typeof (RPCExportAttribute), true);
            // Requires exactly one attribute, inherited ones included, with Enabled set;
            // RPCExport(false) blocks export.
            return 1 == findAttribut.Length && ((RPCExportAttribute) findAttribut[0]).Enabled;
        }

        private static IRpcAPI GetRPCQueueInstance(this Type ifaceType, object instance, Guid[] guids)
        {
            IRpcAPI ret;
            // Falls back to the Windows message connector when the lookup reports no default
            // IRpcAPI implementation.
            if (!typeof (IRpcAPI).TryGetDefaultImplementation(out ret, false))
                ret = new WindowsMessageIPCConnector();

            foreach (Guid guid in ifaceType.GetRPCMethods().Select(rpcmethod => rpcmethod.Key))
            {
                // A foreach variable cannot be passed by ref, hence the copy.
                Guid methodID = guid;
                ret.AddListener(ref methodID,
                    (RPCHandler) Delegate.CreateDelegate(typeof (RPCHandler), instance, methodID.GetUnpackerName()));
            }
            ret.RegisterInstance(guids);
            return ret;
        }
    }
}
