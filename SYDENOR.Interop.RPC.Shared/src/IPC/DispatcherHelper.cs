/*
 * Reads the current process ID once and caches it for the dispatcher window name and routing
 * checks.
 */
using System.Diagnostics;

namespace SYDENOR.Interop.RPC.Shared.IPC
{
    public static class DispatcherHelper
    {
        private static readonly int ProcessID = Process.GetCurrentProcess().Id;

        public static int CurrentProcessID
        {
            get { return ProcessID; }
        }
    }
}
