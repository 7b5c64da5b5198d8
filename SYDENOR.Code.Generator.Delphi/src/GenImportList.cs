/*
 * Renders an import list in Delphi's form, separating entries with commas and ending with a
 * semicolon.
 */
using System.Collections.Generic;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Code.Generator.Delphi
{
    internal class GenImportList : BaseImportList
    {
        public GenImportList(params IGenImport[] imports)
            : base(imports)
        {
        }

        protected override IGenImport ProcessImport(IList<IGenImport> imports, int i, int count)
        {
            // Every import but the last ends with a comma: with three imports, indices 0 and 1 get
            // "," and index 2 gets ";".
            imports[i].EOL = (i < (count - 1)) ? "," : ";";

            return imports[i];
        }

        protected override IGenMultiLine InternalClone()
        {
            return new GenImportList(System.Linq.Enumerable.ToArray(Imports));
        }

        protected override void InternalCloneMembers(IGenMultiLine clone)
        {
        }
    }
}
