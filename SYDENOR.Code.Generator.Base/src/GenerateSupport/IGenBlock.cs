/*
 * Defines the section kinds and the block contract that every structured generated element builds
 * on. A block holds a list of typed members and can also take raw lines through AddSingle. Each
 * block can be asked for a sub-block by section kind, and the Creator factory builds such
 * sub-sections. Members can be looked up by name, inserted at the front or appended, and the block
 * renders its own declarator line at a given indent.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System;
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.GenerateSupport
{
    /// <summary>
    /// The last three names are aliases that reuse the values of Protected, Public and
    /// Initialization, so they cannot be told apart at run time and cannot appear as separate cases
    /// in one switch.
    /// </summary>
    public enum GenSectionKind : int
    {
        Unit = 0,
        Uses,
        Interface,
        Type,
        Private,
        Protected,
        Public,
        Published,
        Var,
        Implementation,
        Begin,
        Try,
        Except,
        Finally,
        Initialization,
        Finalization,
        ForLoopBody,
        protectedSection = Protected,
        ClassConstant = Public,
        InitializationPost = Initialization,
    }

    /// <summary>
    /// Factory delegate stored in Creator; it takes the requested section kind and returns the new
    /// sub-block for it.
    /// </summary>
    public delegate IGenBlock<TElement> CreateNewSubSection<TElement>(GenSectionKind kind)
        where TElement : IDeepCloneable<TElement>, IIdentifiable;

    public interface IGenBlock<TElement> : IGenMultiLine
        where TElement : IDeepCloneable<TElement>, IIdentifiable
    {
        void AddSingle(IGenLine obj);

        GenSectionKind? Kind { get; }

        /// <summary>
        /// Looks up a sub-block by section kind, while the string indexer below returns every
        /// member registered under a name, which may be several.
        /// </summary>
        IGenBlock<TElement> this[GenSectionKind kind] { get; }

        IEnumerable<TElement> this[string memberName] { get; }

        CreateNewSubSection<TElement> Creator { get; set; }

        TElement Prepend(TElement obj);

        TElement Add(TElement obj);

        string Declarator { get; }

        /// <summary>
        /// The isInInterface flag lets the declarator be rendered differently when the block sits
        /// inside an interface.
        /// </summary>
        IGenLine DeclaratorLine(int indent, bool isInInterface = false);

        IList<TElement> Members { get; }
    }
}
