using System;

namespace SYDENOR.Code.Generator.CSharp
{
    /// <summary>
    /// Marks a parameter whose value must be a valid C# identifier.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class IdentifierAttribute : Attribute
    {
    }
}
