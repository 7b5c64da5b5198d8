/*
 * Entry point: puts the settings into the shared ProgramState before the main window is built from
 * them and run on the STA thread.
 */
using System;
using System.Windows.Forms;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.Shared.Settings;

namespace SYDENOR.Interop.RPC.VisualInterfaceGenerator
{
    public static class Program
    {
        [STAThread]
        private static void Main()
        {
            ProgramState.Settings = new RoamableAppConfigAwareSettings();
            Application.EnableVisualStyles();
            Application.Run(new MainForm(ProgramState.Settings));
        }
    }
}
