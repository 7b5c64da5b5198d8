/*
 * Emits a Delphi method-pointer type such as "Name = function(...) : T of object" by reusing the
 * header printing of GenMethod. It is marked as an interface method, so only a declaration is
 * written and no body is.
 */
using System.Linq;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenDelegateDecl : GenMethod
    {
        public GenDelegateDecl(string name, ITypeTuple returnType, params IParameterTuple[] parameters)
            : base(name, returnType, GenMemberMode.Public | GenMemberMode.Abstract, parameters)
        {
            // As an interface method, GenSection routes it into the type section and GenMethod
            // writes no closing "end;".
            this.InterfaceMethod = true;
        }

        #region Overrides of GenMethod

        protected override IGenMultiLine InternalClone()
        {
            return new GenDelegateDecl(Identifier, ReturnType, Parameters == null ? null : Parameters.ToArray());
        }

        protected override string PrintProlog()
        {
            // Puts the name first, as in "Handler = procedure", rather than the "procedure
            // Handler" order that ordinary methods use.
            return string.Format("{0} = {1}", this.Identifier, this.Declarator);
        }

        internal override string PrintEpilog(bool inInterfaceSection)
        {
            return " of object" + base.PrintEpilog(inInterfaceSection);
        }

        #endregion

    }
}
