/*
 * A wrapped line that serves as a directive. Lines yields it exactly as stored, without
 * re-indenting it or applying Replace.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.Modules
{
    public abstract class BaseDirective : GenBaseLineWrapper, IGenDirective
    {
        protected BaseDirective(IGenLine line) : base(line)
        {
        }

        public override System.Collections.Generic.IEnumerable<IGenLine> Lines(int indent)
        {
            yield return Directive;
        }

        public IGenLine Directive { get { return Line; } }
    }
}
