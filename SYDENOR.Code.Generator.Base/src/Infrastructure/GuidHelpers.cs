using System;

namespace SYDENOR.Code.Generator.Base.Infrastructure
{
    public static class GuidHelpers
    {
        /// <summary>
        /// Gets the C#-constant name for the guid.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns>A C# constant name for the specified GUID.</returns>
        public static string GetConstantName(this Guid guid)
        {
            // Gives "GUID_" followed by 36 characters, with uppercase hex and hyphens turned into
            // underscores. This forms a valid C# identifier.
            return "GUID_" + guid.ToString("D").ToUpperInvariant().Replace('-', '_');
        }
    }
}
