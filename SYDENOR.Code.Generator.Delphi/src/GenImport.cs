/*
 * Holds one unit name for a Delphi uses clause, with empty prefix and suffix. Public construction
 * fixes the indent at 1, while cloning keeps the given indent.
 */
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenImport : BaseImport
    {
        public GenImport(string import) : this(1, import)
        {
        }

        GenImport(int indent, string import) : base(indent, "", import, "")
        {
        }

        public static IGenImport FromString(string id)
        {
            return new GenImport(id);
        }

        protected override IGenImport InternalClone(int indent, string import)
        {
            return new GenImport(indent,import);
        }
    }
}
