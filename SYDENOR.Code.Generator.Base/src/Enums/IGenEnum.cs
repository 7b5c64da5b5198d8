/*
 * Contract for a generated enumeration: an identifiable block of enum constants with an optional
 * underlying base type.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Enums
{
    public interface IGenEnum :  IGenBlock<IGenEnumConstant>, IIdentifiable
    {
        ITypeTuple BaseType { get; set; }
    }
}
