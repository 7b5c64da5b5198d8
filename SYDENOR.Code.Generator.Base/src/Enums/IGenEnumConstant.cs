/*
 * Contract for one enum constant that is identifiable, deep-cloneable and linked back to its
 * owning enumeration.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System;

namespace SYDENOR.Code.Generator.Base.Enums
{
    public interface IGenEnumConstant : IIdentifiable, IDeepCloneable<IGenEnumConstant>
    {
        Int64? Constant { get; set; }

        IGenEnum Parent { get; set; }
    }
}
