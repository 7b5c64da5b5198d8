using Microsoft.Win32;

namespace SYDENOR.Code.Extension.BusinessHelper
{
    public static class RegistryKeyEx
    {
        /// <returns>the last segment of the key's full name (the name under its parent)</returns>
        public static string ShortName(this RegistryKey @this)
        {
            string name = @this.Name;
            return name.Substring(name.LastIndexOf('\\') + 1);
        }
    }
}
