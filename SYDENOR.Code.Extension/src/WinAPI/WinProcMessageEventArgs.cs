/*
 * Event data carrying a copy of a window message, plus a claim value and argument text that
 * handlers may set.
 */
using System;
using System.Windows.Forms;

namespace SYDENOR.Code.Extension.WinAPI
{
    public class WinProcMessageEventArgs : EventArgs
    {
        public readonly Message Message;
        public ClaimType Claimed;
        public string Args;

        public WinProcMessageEventArgs(ref Message message) { Message = message; }
    }
}
