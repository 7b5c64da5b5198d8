using System;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Frontend.Delphi
{
    /// <summary>Marks the parser states whose data a nested <see cref="ParserState"/> copies from its parent.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class CopyableAttribute : Attribute
    {
    }
}
