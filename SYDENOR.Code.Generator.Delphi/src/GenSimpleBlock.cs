/*
 * Builds a Delphi compound statement opened by "begin" (or a given word) and closed by "end;".
 * Every constructor leads to the enumerable one, which adds parts through Add, so null parts are
 * dropped.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Delphi
{
	public class GenSimpleBlock:BaseBlock<IGenMultiLine>
	{
		public GenSimpleBlock(params string[] body):this(new GenAnonBody(body))
		{
		}

		public GenSimpleBlock(params IGenMultiLine[] body) : this(body,"begin")
		{}

		public GenSimpleBlock(System.Collections.Generic.IEnumerable<string> body) : this(new GenAnonBody(body))
		{}

		public GenSimpleBlock(IGenMultiLine body) : this(new[]{body})
		{}

		public GenSimpleBlock(System.Collections.Generic.IEnumerable<IGenMultiLine> body=null,string open="begin")
			:base(null,open, "end;")
		{
			if (body != null)
				foreach (var b in body)
					this.Add(b);
		}

		public sealed override IGenMultiLine Add(IGenMultiLine body)
		{
			if(body==null)return null;
			return base.Add(body);
		}

		protected override IGenMultiLine InternalClone()
		{
			// The cast picks the enumerable constructor, since a bare null could bind to the
			// params string overload; PostIdentifier is reused as the opening word.
			return new GenSimpleBlock((System.Collections.Generic.IEnumerable<IGenMultiLine>) null, PostIdentifier);
		}

		public override string Declarator
		{
			get
			{
				return null;
			}
		}
	}
}
