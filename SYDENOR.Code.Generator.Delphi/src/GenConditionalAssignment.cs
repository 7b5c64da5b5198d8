/*
 * Guards a Delphi assignment with a condition: condition "A > 0" and target "B" become the left
 * side "if A > 0 then B".
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.StructuredStatements;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenConditionalAssignment : GenAssignment, IGenConditional
    {
        public GenConditionalAssignment(string condition, string leftHandSide, IGenMultiLine rightHandSide)
            : base("if " + condition + " then " +  leftHandSide, rightHandSide)
        {
            // Stores the bare condition for IGenConditional.
            Condition = condition;
        }

        public string Condition { get; private set; }
    }
}
