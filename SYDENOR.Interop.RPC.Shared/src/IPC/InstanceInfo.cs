/*
 * Stores where a registered RPC instance can be reached as values under its registry key. The
 * reading constructor and Write use the same six value names. IsRunning checks that the recorded
 * process is still alive.
 */
using System;
using System.Diagnostics;
using Microsoft.Win32;
using SYDENOR.Code.Extension.ComputerLanguages;

namespace SYDENOR.Interop.RPC.Shared.IPC
{
    /// <summary>Where a registered instance can be reached; kept under the instance's registry key</summary>
    public class InstanceInfo
    {
        public InstanceInfo()
        {}

        public InstanceInfo(RegistryKey instanceKey)
        {
            // Absent values fall back to zero, so a missing handle or port reads as IntPtr.Zero or
            // 0; only WindowName stays null when it is missing.
            WindowHandle = new IntPtr(Convert.ToInt64(instanceKey.GetValue("WindowHandle", 0L)));
            WindowName = (string) instanceKey.GetValue("WindowName");
            HttpPort = Convert.ToInt32(instanceKey.GetValue("HttpPort", 0));
            ProcessID = Convert.ToInt32(instanceKey.GetValue("ProcessID", 0));
            AppDomainID = Convert.ToInt32(instanceKey.GetValue("AppDomainID", 0));
            // The language is stored as its integer value, and 0 is cast to Language whether or
            // not it names a member.
            LanguageID = (Language) Convert.ToInt32(instanceKey.GetValue("LanguageID", 0));
        }

        public IntPtr WindowHandle { get; set; }
        public string WindowName { get; set; }
        public int HttpPort { get; set; }
        public int ProcessID { get; set; }
        public int AppDomainID { get; set; }
        public Language LanguageID { get; set; }

        /// <summary>Whether the instance's process still runs</summary>
        public bool IsRunning()
        {
            // 0 is what the reading constructor leaves when no process ID was stored, so it counts
            // as not running.
            if (0 == ProcessID)
                return false;
            try
            {
                using (Process process = Process.GetProcessById(ProcessID))
                    return !process.HasExited;
            }
            catch (ArgumentException)
            {
                // GetProcessById throws ArgumentException when no process has that ID.
                return false;
            }
        }

        public void Write(RegistryKey instanceKey)
        {
            // The handle is written as a QWord so 64-bit handles fit. A null WindowName is stored
            // as an empty string and reads back as empty rather than null.
            instanceKey.SetValue("WindowHandle", WindowHandle.ToInt64(), RegistryValueKind.QWord);
            instanceKey.SetValue("WindowName", WindowName ?? string.Empty);
            instanceKey.SetValue("HttpPort", HttpPort, RegistryValueKind.DWord);
            instanceKey.SetValue("ProcessID", ProcessID, RegistryValueKind.DWord);
            instanceKey.SetValue("AppDomainID", AppDomainID, RegistryValueKind.DWord);
            instanceKey.SetValue("LanguageID", (int) LanguageID, RegistryValueKind.DWord);
        }
    }
}
