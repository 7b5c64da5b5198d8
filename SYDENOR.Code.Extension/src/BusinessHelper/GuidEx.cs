using System;

namespace SYDENOR.Code.Extension.BusinessHelper
{
    public static class GuidEx
    {
        /// <returns>hex digits and dashes only, e.g. 3f2504e0-4f89-11d3-9a0c-0305e82c3301</returns>
        public static string ToAlphaNumString(this Guid @this)
        {
            return @this.ToString("D");
        }

        /// <returns>registry key form, e.g. {3F2504E0-4F89-11D3-9A0C-0305E82C3301}</returns>
        public static string ToRegistryString(this Guid @this)
        {
            return @this.ToString("B").ToUpperInvariant();
        }

        /// <summary>Reads a guid from the base64 text of its 16 bytes.</summary>
        public static Guid FromBase64String(this string @this)
        {
            return new Guid(Convert.FromBase64String(@this));
        }
    }
}
