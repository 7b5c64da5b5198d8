/*
 * Handler signature for incoming RPC calls, plus the call-or-result mode.
 */
namespace SYDENOR.Interop.RPC.Shared
{
    public delegate void RPCHandler(System.Guid[] guids, Newtonsoft.Json.Linq.JArray parameters);

    public enum RPCMode
    {
        Call,
        Result
    }
}
