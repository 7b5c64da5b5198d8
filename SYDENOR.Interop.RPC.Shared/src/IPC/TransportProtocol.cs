/*
 * Flags for the transports an instance offers, combinable as WindowsMessage | Http = 3, plus the
 * Win32 message number ranges and the WM_COPYDATA value.
 */
using System;

namespace SYDENOR.Interop.RPC.Shared.IPC
{
    [Flags]
    public enum TransportProtocol
    {
        None            = 0x00,
        WindowsMessage  = 0x01,
        Http            = 0x02
    }

    public enum WindowsMessage
    {
        Sys         = 0,
        //                              0x004A
        Copydata    = 74,
        User        = 0x400,

        App         = 0x8000,
        SysMax      = 0x3FF,
        UserMax     = 0x7FFF,
        AppMax      = 0xBFFF,
    }
}
