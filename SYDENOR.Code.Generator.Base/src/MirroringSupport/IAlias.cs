/*
 * Alias contract: string-keyed property access, deep cloning, and the unit, name, file, assembly
 * and directory of a type.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using System;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public interface IAlias : IPropertyBased<String>, IDeepCloneable<IAlias>
    {
        String Unit { get; set; }
        String Name { get; set; }
        String File { get; set; }
        String Assembly { get; set; }
        String Directory { get; set; }
    }
}
