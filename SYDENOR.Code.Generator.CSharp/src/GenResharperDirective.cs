using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Code.Generator.CSharp
{
    public class GenResharperDirective : BaseDirective
    {
        public GenResharperDirective(bool supress, string directive)
            : base(new BaseLine(0, string.Format("// ReSharper {0} {1}", supress ? "disable" : "restore", directive)))
        { }
    }
}
