/*
 * Base for Delphi procedure and function declarations. DeclaratorLine joins the prolog, the
 * parameter list, the return type and the directive epilog into one header line ending in ";".
 * Sub-sections created for the method turn the implementation kind into a begin section, and the
 * block closes with "end;". Anonymous bodies go into the var section, and interface methods print
 * no closing line.
 */
using System;
using System.Linq;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Delphi
{
    public abstract class GenMethod : BaseMethod
    {
        protected GenMethod(string name, ITypeTuple returnType, GenMemberMode mode, params IParameterTuple[] parameters)
            : base(name, "", "end;", returnType, mode, null,
                k => new GenSection(k == GenSectionKind.Implementation ? GenSectionKind.Begin : k), parameters)
        {
        }

        #region Overrides of BaseBlock<IGenMultiLine>

        public override IGenMultiLine Add(IGenMultiLine obj)
        {
            // Anonymous bodies are treated as local declarations and placed in the var section
            // instead of the statement body.
            if(!(obj is GenAnonBody))
                return base.Add(obj);
            
            this[GenSectionKind.Var].Add(obj);
            return obj;
        }

        #endregion

        #region Overrides of BaseGenerateElement

        public override IGenLine DeclaratorLine(int indent, bool inInterfaceSection = false)
        {
            var sb = "";
            sb += PrintProlog();
            sb += PrintMethodParams();
            sb += PrintReturnType();
            sb += PrintEpilog(inInterfaceSection);

            return new BaseLine(indent, sb, ";");
        }
        protected override IGenLine BlockEnd(int indent)
        {
            // Interface methods and delegate types are declarations only, so null means no closing
            // line is emitted.
            return InterfaceMethod ? null : base.BlockEnd(indent);
        }
        #endregion

        #region Helper

        protected virtual string PrintProlog()
        {
            return string.Format("{0} {1}", Declarator, Identifier);
        }
        internal virtual string PrintReturnType()
        {
            return IsProcedure ? "" : string.Format(" : {0}", ReturnType.DelphiMethodCompatibleName());
        }
        internal virtual string PrintEpilog(bool inInterfaceSection)
        {
            // Override and Register are printed whenever set, but Virtual is printed only for
            // interface-section headers, so the implementation header does not repeat it. Each
            // directive is prefixed with "; ".
            var epilogs = EnumEx.GetDistinctEnumMembers<GenMemberMode>()
                .Where(mode => Mode.HasFlag(mode))
                .Where(mode => mode == GenMemberMode.Override ||
                               (inInterfaceSection && mode == GenMemberMode.Virtual) ||
                               mode == GenMemberMode.Register)
                .Select(mode => "; " + mode.ToDelphiDecl());
            return string.Concat(epilogs);
        }

        private string PrintMethodParams()
        {
            var retVal = "";
            if (Parameters != null)
            {
                retVal += "(";
                // No ";" is added right after the opening parenthesis, so two parameters give "(m
                // a : T;m b : U)", where m is the pass-mode text.
                Func<string, IParameterTuple, string> pAccu = (current, parameter) =>
                    string.Format("{0}{1}{2} {3} : {4}", current, current.EndsWith("(") ? "" : ";",
                                  parameter.PassMode.ToDelphiDecl(), parameter.Name,
                                  parameter.Type.DelphiMethodCompatibleName());

                // Null entries are skipped; an empty array yields "()", while a null array yields
                // no parentheses at all.
                retVal = Parameters.Where(tuple => tuple != null).Aggregate(retVal, pAccu);
                retVal += ")";
            }
            return retVal;
        } 
        #endregion

        #region Instance Interface

        public override string ToString()
        {
            var declLine = DeclaratorLine(0);
            // Uses the header text as the readable form and falls back to the identifier.
            return declLine == null ? base.Identifier : declLine.Content;
        }
		
		#endregion

		public override string Declarator
		{
			get { return IsProcedure ? "procedure" : "function";  }
		}

        /// <summary>
        /// A null or void return type makes the method a procedure, which also drops the return
        /// type text.
        /// </summary>
        private bool IsProcedure { get { return ReturnType == null || ReturnType.Equals(GenTypeMirror.Void); } }
    }
}
