/*
 * Classifies a Windows Forms message by inclusive number range: system 0 to 0x3FF, user 0x400 to
 * 0x7FFF, application 0x8000 to 0xBFFF. Higher numbers match none of the three.
 */
using System.Windows.Forms;

namespace SYDENOR.Interop.RPC.Shared.IPC
{
    public static class WindowsMessageEx
    {
        public static bool IsAppMsg(this Message msg)
        {
            return msg.Msg >= (int) WindowsMessage.App && msg.Msg <= (int) WindowsMessage.AppMax;
        }

        public static bool IsUserMsg(this Message msg)
        {
            return msg.Msg >= (int) WindowsMessage.User && msg.Msg <= (int) WindowsMessage.UserMax;
        }

        public static bool IsSysMsg(this Message msg)
        {
            return msg.Msg >= (int) WindowsMessage.Sys && msg.Msg <= (int) WindowsMessage.SysMax;
        }
    }
}
