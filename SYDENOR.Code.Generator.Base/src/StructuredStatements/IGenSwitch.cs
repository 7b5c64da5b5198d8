/*
 * Switch block with a condition whose cases can be looked up by argument.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.StructuredStatements
{
    public interface IGenSwitch : IGenBlock<IGenSwitchCase>
    {
        string Condition { get; }

        IGenSwitchCase GetCase(string argument);
    }
}
