/*
 * Flags for whether an export receives calls, sends them, or both (3).
 */
namespace SYDENOR.Interop.RPC.Shared
{
    [System.Flags, ]
    public enum RPCExportTarget
    {
        /// <summary> << 0 </summary>
        Receiver = 0x01,

        /// <summary> << 1 </summary>
        Sender = 0x02
    }
}
