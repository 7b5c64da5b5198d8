/*
 * Emits a Delphi unit: a "unit Name;" heading at the given indent, the namespace's lines, then
 * "end." at indent zero, using the .pas extension and "//" line comments.
 */
using System.Collections.Generic;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenModule : BaseModule
    {
        public GenModule(string name, string company) : base(name, ".pas", company)
        {
        }

        public override IEnumerable<IGenLine> Lines(int indent)
        {
            yield return new BaseLine(indent, "unit " + this.Identifier, ";");

            var lines = this.Namespace.Lines(indent);

            foreach (var line in lines)
            {
                yield return line;
            }

            // The closing "end." is emitted at indent zero, whatever indent the unit began with.
            yield return new BaseLine(0, "end", ".");
        }

        protected override string LineCommentPrefix
        {
            get { return "//"; }
        }

        protected override void InternalCloneMembers(IGenMultiLine clone)
        {
        }

        protected override IGenMultiLine InternalClone()
        {
            // The clone gets the same name and company.
            return new GenModule(this.Identifier, this.Company);
        }
    }
}
