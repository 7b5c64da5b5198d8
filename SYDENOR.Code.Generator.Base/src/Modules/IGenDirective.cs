/*
 * Wraps a single generated line used as a module directive.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.Modules
{
    public interface IGenDirective
    {
        IGenLine Directive { get; }
    }
}
