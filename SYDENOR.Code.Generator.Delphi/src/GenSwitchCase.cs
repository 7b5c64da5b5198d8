/*
 * Holds one branch of a generated case statement: a label kept in Identifier and read through
 * CaseArgument, plus a block body that defaults to an empty begin/end; block. DeepCloneOp copies
 * the label and deep-clones the body, casting the result back to BaseBlock.
 */
using SYDENOR.Code.Extension;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.StructuredStatements;

namespace SYDENOR.Code.Generator.Delphi
{
	public class GenSwitchCase:IGenSwitchCase
	{
		public GenSwitchCase(string caseArgument,BaseBlock<IGenMultiLine> body=null)
		{
			this.Identifier = caseArgument;
			this.Body=body ?? new GenSimpleBlock();
		}

		public IGenSwitchCase DeepCloneOp()
		{
			return new GenSwitchCase(this.CaseArgument,(BaseBlock<IGenMultiLine>) this.Body.DeepCloneOp());
		}

		public bool DeepCloneImmutable
		{
			get { return false; }
		}

		public string Identifier { get; set; }
		public string CaseArgument
		{
			get { return this.Identifier; }
		}

		public BaseBlock<IGenMultiLine> Body { get; set; }
	}
}
