/*
 * Combines IGenLine with equality between IGenImport values, declaring nothing of its own.
 */
using System;
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.Modules
{
    public interface IGenImport : IGenLine, IEquatable<IGenImport>
    {
    }
}
