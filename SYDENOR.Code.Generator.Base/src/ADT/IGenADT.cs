/*
 * Contract for a generated abstract data type: a namespace element whose members are multi-line
 * blocks, carrying attributes, base types, generic parameters, access and modifier flags, and a
 * partial marker.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Modules;
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.ADT
{
    public interface IGenADT : IGenNamespaceElement<IGenMultiLine>
    {
        IList<IGenAttribute> Attributes { get; set; }

        ITypeTuple[] BaseTypes { get; set; }

        IList<ITypeTuple> Generics { get; set; }

        GenMemberMode MemberMode { get; set; }

        bool Partial { get; set; }
    }
}
