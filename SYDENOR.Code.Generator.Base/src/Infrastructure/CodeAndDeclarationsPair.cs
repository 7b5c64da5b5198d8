using System.Collections.Generic;

using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.Infrastructure
{
	/// <summary>
	/// Defines a tuple holding instances of <see cref="IGenMultiLine"/> and <see cref="NameTypePair"/> dedicated for the <see cref="AlphaBeta"/> functional connector.
	/// </summary>
	public class CodeAndDeclarationsPair : System.Tuple<IEnumerable<IGenMultiLine>, IEnumerable<NameTypePair>>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CodeAndDeclarationsPair"/> class.
		/// </summary>
		/// <param name="tuple">The tuple.</param>
        public CodeAndDeclarationsPair(System.Tuple<IEnumerable<IGenMultiLine>, IEnumerable<NameTypePair>> tuple) : base(tuple.Item1, tuple.Item2) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="CodeAndDeclarationsPair"/> class.
		/// </summary>
		/// <param name="code">The code.</param>
		/// <param name="declarations">The declarations.</param>
        public CodeAndDeclarationsPair(IEnumerable<IGenMultiLine> code, IEnumerable<NameTypePair> declarations) : base(code, declarations) { }



        /// <summary>
        /// Named views on Item1 and Item2. The pair holds the sequences by reference, so if one is
        /// a lazy query, each enumeration runs it again.
        /// </summary>
        public IEnumerable<IGenMultiLine> Code { get { return Item1; } }
        public IEnumerable<NameTypePair> Declarations { get { return Item2; } }
	}
}
