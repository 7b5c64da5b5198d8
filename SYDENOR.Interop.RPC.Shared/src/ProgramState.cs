/*
 * Process-wide settings and logger, each null until something assigns it.
 */
using SYDENOR.Interop.RPC.Shared.Logging;
using SYDENOR.Interop.RPC.Shared.Settings;

namespace SYDENOR.Interop.RPC.Shared
{
    public static class ProgramState
    {
        public static IProgramSettings Settings { get; set; }
        public static ILogger Logger { get; set; }
    }
}
