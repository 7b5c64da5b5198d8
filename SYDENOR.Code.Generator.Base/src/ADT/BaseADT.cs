/*
 * Base for generated algebraic data type blocks. It is a code block of multi-line members that
 * also carries a partial flag, generic parameters, member mode flags, base types, a namespace and
 * attributes. The constructor passes the id, delimiters, section kind and sub-section creator to
 * BaseBlock, and starts with empty generic and attribute lists.
 */
using System.Collections.Generic;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Code.Generator.Base.ADT {
    public abstract class BaseADT : BaseBlock<IGenMultiLine>, IGenADT {
        protected BaseADT(string id, string open, string close, GenMemberMode mode, GenSectionKind? kind, CreateNewSubSection<IGenMultiLine> creator, params ITypeTuple[] baseTypes) : base(id, open, close, kind, creator) {
            MemberMode = mode;
            Attributes = new List<IGenAttribute>();
            Generics = new List<ITypeTuple>();
            BaseTypes = baseTypes;
        }

        public bool Partial { get; set; }

        public IList<ITypeTuple> Generics { get; set; }

        public GenMemberMode MemberMode { get; set; }

        /// <summary>
        /// Holds the params array given to the constructor, so it is an empty array when no base
        /// types are passed.
        /// </summary>
        public ITypeTuple[] BaseTypes { get; set; }

        public IGenNamespace Namespace { get; set; }

        public IList<IGenAttribute> Attributes { get; set; }
    }
}
