/*
 * Contract for a generated method: a block of multi-line statements with attributes, modifier
 * flags, parameters and a return type, and a flag for methods that belong to an interface.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.Methods
{
    public interface IGenMethod : IGenBlock<IGenMultiLine>
    {
        IList<IGenAttribute> Attributes { get; set; }

        GenMemberMode Mode { get; set; }

        bool InterfaceMethod { get; set; }

        bool SupportsInlineDeclarations { get; }

        IList<IParameterTuple> Parameters { get; set; }

        ITypeTuple ReturnType { get; set; }
    }
}
