/*
 * Contract for a property accessor: a generated method marked as getter or setter that carries the
 * property's simple name.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.Methods
{
    public enum GenPropertyKind : int
    {
        Get,
        Set,
    }

    public interface IGenPropertyGetterOrSetter : IGenMethod
    {
        string SimpleName { get; set; }

        GenPropertyKind PropertyKind { get; set; }
    }
}
