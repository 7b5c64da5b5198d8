/*
 * Carries RPC messages between processes on Windows as WM_COPYDATA. Send copies a JSON string into
 * unmanaged UTF-16 memory and sends it synchronously to another process's dispatcher window. On
 * the receiving side, WndProc turns the data back into a string, parses it and hands it to the
 * IPCDispatcher singleton.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using SYDENOR.Interop.RPC.Shared.JSON;

namespace SYDENOR.Interop.RPC.Shared.IPC
{
    /// <summary>Message-only window that hands WM_COPYDATA messages to the <see cref="IPCDispatcher" /> (Windows)</summary>
    internal class DispatcherWindow : NativeWindow
    {
        /// <summary>
        /// -3 is HWND_MESSAGE; as parent it makes this a message-only window that receives sent
        /// messages but is never shown.
        /// </summary>
        private static readonly IntPtr HwndMessage = new IntPtr(-3);

        [StructLayout(LayoutKind.Sequential)]
        private struct CopyDataStruct
        {
            /// <summary>
            /// Matches the Win32 COPYDATASTRUCT layout: a tag value, the payload size in bytes,
            /// then the payload pointer.
            /// </summary>
            public IntPtr Data;
            public int Size;
            public IntPtr Pointer;
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref CopyDataStruct lParam);

        public DispatcherWindow(string name)
        {
            CreateHandle(new CreateParams {Caption = name, Parent = HwndMessage});
        }

        /// <summary>Sends <paramref name="json" /> as WM_COPYDATA to <paramref name="window" /></summary>
        public static void Send(IntPtr window, string json)
        {
            IntPtr text = Marshal.StringToHGlobalUni(json);
            try
            {
                // Size is a byte count of two bytes per UTF-16 char, so "{}" gives 4. Data tags
                // the payload with the RPC protocol type.
                var data = new CopyDataStruct
                {
                    Data = new IntPtr((int) ProtocolType.RPC),
                    Size = json.Length*2,
                    Pointer = text
                };
                // SendMessage returns only after the receiver has handled the message, so the
                // buffer may be freed afterwards.
                SendMessage(window, (int) WindowsMessage.Copydata, IPCDispatcher.DispatcherWindowHandle, ref data);
            }
            finally
            {
                Marshal.FreeHGlobal(text);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg != (int) WindowsMessage.Copydata)
            {
                base.WndProc(ref m);
                return;
            }

            try
            {
                var data = (CopyDataStruct) m.GetLParam(typeof (CopyDataStruct));
                IPCDispatcher.Instance.Dispatch(JObject.Parse(Marshal.PtrToStringUni(data.Pointer, data.Size/2)));
                // A result of 1 tells the sender the message was taken; when dispatch throws it
                // stays unset and the error is only logged.
                m.Result = new IntPtr(1);
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
