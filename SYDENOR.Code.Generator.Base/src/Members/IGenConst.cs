/*
 * Contract for a generated constant: a multi-line element with a type and an untyped value.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System;

namespace SYDENOR.Code.Generator.Base.Members
{
    public interface IGenConst : IGenMultiLine
    {
        ITypeTuple Type { get; set; }

        object Value { get; set; }
    }
}
