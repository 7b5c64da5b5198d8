/*
 * Resolves the program's folder under the user's roaming AppData, named after the entry assembly;
 * each read creates the folder if it is missing.
 */
using System;
using System.IO;
using System.Reflection;

namespace SYDENOR.Code.Extension.AssemblyHelper
{
    public static class AssemblyEx
    {
        /// <summary> The program's folder in the user's roaming AppData, created if missing. </summary>
        public static string AppDataProgramFolder
        {
            get
            {
                Assembly program = Assembly.GetEntryAssembly();
                // With no entry assembly, the app domain's name without its extension names the
                // folder.
                string name = program != null ? program.GetName().Name : Path.GetFileNameWithoutExtension(AppDomain.CurrentDomain.FriendlyName);
                return Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), name)).FullName;
            }
        }
    }
}
