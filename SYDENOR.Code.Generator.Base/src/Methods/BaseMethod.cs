/*
 * An abstract code block whose members are multi-line statements and which also carries a method's
 * signature data: parameters, attributes, return type and member mode. Name, delimiters, section
 * kind and subsection creator are passed through to BaseBlock.
 */
using System.Collections.Generic;

using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Methods
{
    public abstract class BaseMethod : BaseBlock<IGenMultiLine>, IGenMethod
	{
        protected BaseMethod(string name, string open, string close, ITypeTuple returnType, GenMemberMode mode, GenSectionKind? kind, CreateNewSubSection<IGenMultiLine> creator,
                             params IParameterTuple[] parameters)
			: base(name, open, close, kind, creator)
		{
            // The array is copied into a new list, so later changes to the caller's array do not
            // reach Parameters. A null array leaves Parameters null, while a call with no
            // parameters gives an empty list.
            Parameters = parameters == null ? null : new List<IParameterTuple>(parameters);
            Attributes = new List<IGenAttribute>();
            ReturnType = returnType;
            Mode = mode;
		}



        public bool InterfaceMethod { get; set; }

        public bool SupportsInlineDeclarations { get; private set; }

        public IList<IGenAttribute> Attributes { get; set; }

        public IList<IParameterTuple> Parameters { get; set; }

        public ITypeTuple ReturnType { get; set; }

        public GenMemberMode Mode { get; set; }
	}
}
