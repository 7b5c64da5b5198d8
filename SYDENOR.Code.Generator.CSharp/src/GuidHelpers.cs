/*
 * Builds a C# field-style declaration that constructs the given Guid from its hyphenated string
 * form, using the name from GetConstantName.
 */
using System;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;

namespace SYDENOR.Code.Generator.CSharp
{
    public static class GuidHelpers
    {
        public static string GetCSConstantDecl(this Guid guid)
        {
            var guidTypeName = string.Join(".", new[] { typeof(Guid).Namespace, typeof(Guid).Name });
            // The result looks like System.Guid Name = new System.Guid("…"), quoted in "D" format
            // and without a trailing semicolon.
            return string.Format("{0} {1} = new {2}({3})", guidTypeName, guid.GetConstantName(), guidTypeName,
                guid.ToString("D").Quote());
        }
    }
}
