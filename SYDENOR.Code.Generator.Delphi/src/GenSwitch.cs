/*
 * Builds a Delphi case statement whose condition is stored as the block identifier, with "of"
 * after the header and "end;" as the closing line. Each case prints its argument followed by a
 * colon, then its body one indent level deeper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.StructuredStatements;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenSwitch : BaseBlock<IGenSwitchCase>, IGenSwitch
    {
        public GenSwitch(string condition)
            : base(condition, "of", "end;")
        {
        }

        public string Condition
        {
            get
            {
                return this.Identifier;
            }
        }

        public IGenSwitchCase GetCase(string argument)
        {
            // SingleOrDefault returns null when no case matches and throws when more than one case
            // has the same argument.
            var singleCase = Members.Where(member => member.CaseArgument == argument);

            return singleCase.SingleOrDefault();
        }

        protected override IEnumerable<IGenLine> CostumLineIterator(IGenSwitchCase member, int indent)
        {
            // These checks sit in an iterator, so they run only when enumeration begins, not when
            // the method is called.
            if (member == null)
                throw new ArgumentNullException("member");
            if (member.CaseArgument == null)
                throw new ArgumentException("Case argument property is null", "member");
            if (member.Body == null)
                throw new ArgumentException("Body property is null", "member");
                    
            yield return new BaseLine(indent, member.CaseArgument, ":");
            foreach (var line in member.Body.Lines(indent+1))
                yield return line;
        }

        protected override IGenMultiLine InternalClone()
        {
            return new GenSwitch(Identifier);
        }

        public override string Declarator
        {
            get { return "case"; }
        }
    }
}
