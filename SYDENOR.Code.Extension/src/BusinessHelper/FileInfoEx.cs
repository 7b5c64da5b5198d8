using System.IO;

namespace SYDENOR.Code.Extension.BusinessHelper
{
    public static class FileInfoEx
    {
        private const string GeneratedMarker = ".g";

        /// <summary>
        ///   The definition name of a file: the name without its extension and without the ".g" marker of generated
        ///   files, so "Ns.IName.def" and "Ns.IName.g.yml" have the same identifier "Ns.IName".
        /// </summary>
        public static string GetIdentifier(this FileInfo @this)
        {
            string name = Path.GetFileNameWithoutExtension(@this.Name);
            return name.EndsWith(GeneratedMarker) ? name.Substring(0, name.Length - GeneratedMarker.Length) : name;
        }
    }
}
