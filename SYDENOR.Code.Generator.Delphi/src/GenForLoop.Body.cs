/*
 * Builds a Delphi for loop from a variable, bounds and direction, with "do" as keyword and
 * GenSimpleBlock sections; the body parts are added in the given order.
 */
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Delphi
{
    public partial class GenForLoop
    {
        public GenForLoop(string variable, string from, string to, LoopDirection direction, IEnumerable<IGenMultiLine> bodyParts)
            : base("do", "", "", null, k => new GenSimpleBlock())
        {
            Variable = variable;
            From = from;
            To = to;
            Direction = direction;
            foreach (var bodyPart in bodyParts)
            {
                Add(bodyPart);
            }
        }

        protected override IGenMultiLine InternalClone()
        {
            // Rebuilt through the constructor, so only copies of the ForLoopBody section's members
            // carry over.
            return new GenForLoop(Variable, From, To, Direction, this[GenSectionKind.ForLoopBody].Members.Select(m => m.Copy()));
        }
    }
}
