using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.MirroringSupport;


namespace SYDENOR.Code.Generator.Base.GenerateSupport
{
	/// <summary>
	/// General properties for all kind of sections in the different supported languages. 
	/// </summary>
	/// <remarks>
	/// <para>
	///   This class is not supposed to be instantiated, it's intented
	///   to serve as base class to all 'GenSectionXXX' classes.</para>
	/// </remarks>
	public abstract class BaseBlock<TElement> : BaseMultiLine, IGenBlock<TElement> 
        where TElement : class, IDeepCloneable<TElement>, IIdentifiable
	{
        private readonly string _open;
        private readonly string _close;

		#region BaseSection ==> NOT in the docs of Enterprise Architect ;-)



        protected override void InternalCloneMembers(IGenMultiLine clone)
        {
            IGenBlock<TElement> genBlock = (IGenBlock<TElement>)clone;
            // Members are copied into the clone through its Add, so an Add override in the clone's
            // class applies to every copy. A clone that is not an IGenBlock<TElement> fails the
            // cast with InvalidCastException.
            foreach (TElement m in this.Members) { genBlock.Add(m.Copy()); }
        }


		#endregion subs


		#region SectionOwnedElement ==> NOT in the docs of Enterprise Architect ;-)


        private readonly IList<TElement> _members = new List<TElement>();
        public IList<TElement> Members { get { return _members; } }


        public virtual TElement Prepend(TElement obj)
        {
            // A prepended member is printed before all members added earlier.
            _members.Insert(0, obj);
            return obj;
        }

        public virtual TElement Add(TElement obj)
		{
            _members.Add(obj);
            return obj;
		}

        public virtual void AddSingle(IGenLine obj)
        {
            // A block only holds TElement members, so a bare line cannot be added this way.
            throw new NotSupportedException();
        }



        /// <summary>
        /// Allows subclasses to edit all line types before printing. The <see paramref="member"/>
        /// is/must be ignored in base classes, except if it isn't any of the previous types.
        /// Then an <see cref="ArgumentException"/> is thrown.
        /// </summary>
        /// <param name="member">The member to iterate over to.</param>
        /// <param name="indent">The indent level for printing.</param>
        /// <returns></returns>
        protected virtual IEnumerable<IGenLine> CostumLineIterator(TElement member, int indent)
        {
            // The base accepts only null here. A non-null member that is neither an IGenLine nor
            // an IGenMultiLine throws unless a subclass overrides this.
            if(member != null) { throw new ArgumentException(member + " is not supported", "member"); }
            yield break;
        }



        /// <summary>
        /// Subsections exist only after the indexer first asks for their kind. Creator must be set
        /// by then. The dictionary starts with room for 7 kinds and uses one concurrency slot per
        /// processor.
        /// </summary>
        private readonly ConcurrentDictionary<GenSectionKind, IGenBlock<TElement>> _subSectionMap
            = new ConcurrentDictionary<GenSectionKind, IGenBlock<TElement>>(Environment.ProcessorCount, 7);
        public IGenBlock<TElement> this[GenSectionKind kind]
        {
            // Under concurrent first access Creator may run more than once for a kind, but only
            // one result is stored and returned.
            get { return _subSectionMap.GetOrAdd(kind, k => Creator(k)); }
        }

        IEnumerable<TElement> IGenBlock<TElement>.this[string memberName]
        { get { return _members.Where(m => m.Identifier == memberName); } }


		#endregion SectionOwnedElement

		#region BaseLineList



        public override IEnumerable<IGenLine> Lines(int indent)
        {
            // Output order is fixed: declarator line, subsections, members, then the block end.
            yield return Replace(DeclaratorLine(indent));

            // Subsections / multi-part block support, ordered by their kind
            foreach (IGenLine line in _subSectionMap
                .OrderBy(byKind => byKind.Key)
                .SelectMany(pair => pair.Value.Lines(indent)))
            { yield return line; }

            foreach (TElement member in Members)
            {
                // part 1: the line itself
                IGenLine singleLine = member as IGenLine;
                if (singleLine != null)
                {
                    yield return Replace(singleLine);
                }
                else
                {
                    // part 2: some member that's more than just one line, or any other type for the subclasses
                    IGenMultiLine multiLine = member as IGenMultiLine;
                    // Multi-line members are indented one level deeper than the block. Single-line
                    // members keep the indent they were built with.
                    IEnumerable<IGenLine> subLines = multiLine != null
                        ? multiLine.Lines(indent + 1)
                        : CostumLineIterator(member, indent + 1);
                    foreach (IGenLine line in subLines) { yield return line; }
                }
            }

            yield return Replace(BlockEnd(indent));
        }


		#endregion BaseLineList


        public virtual IGenLine DeclaratorLine(int indent, bool isInInterface = false)
        {
            // Without a declarator the block opens with the bare open token at the given indent.
            if(Declarator == null){ return BlockStart(indent); }
            // The open token follows the identifier after one space.
            return new BaseLine(indent, Declarator.AddSpaceIfNotEmpty() + Identifier, " " + PostIdentifier);
        }


        public abstract string Declarator { get; }

        protected virtual string PostIdentifier 
        {
            get { return _open; }
        }

        protected virtual IGenLine BlockStart(int indent)
        {
            return new BaseLine(indent, "", _open);
        }

        protected virtual IGenLine BlockEnd(int indent)
        {
            return new BaseLine(indent, "", _close);
        }






        protected BaseBlock(string id, string open, string close, GenSectionKind? kind = null, CreateNewSubSection<TElement>  creator = null)
                : base(id, true)
        {
            _open = open;
            _close = close;
            Kind = kind;
            Creator = creator;
        }


        public GenSectionKind? Kind { get; private set; }

        public CreateNewSubSection<TElement> Creator { get; set; }






	}
}
