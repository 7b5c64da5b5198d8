/*
 * Anything with a settable string identifier.
 */
using SYDENOR.Code.Extension.ObjectHelper;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public interface IIdentifiable
    {
        string Identifier { get; set; }
    }
}
