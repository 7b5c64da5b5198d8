/*
 * Simple C# if and foreach blocks. Each stores its parenthesised header as the block identifier,
 * so the keyword from Declarator is followed by it, and each adds one body member at construction.
 */
using System;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.StructuredStatements;

namespace SYDENOR.Code.Generator.CSharp
{
    public sealed class GenSimpleIf : BaseBlock<IGenMultiLine>, IGenConditional
    {
        public GenSimpleIf(IGenMultiLine cond, IGenMultiLine then)
            : this(cond.ToCode(), then) { }

        /// <summary>
        /// The condition is wrapped before it becomes the identifier, so Condition returns "(x &gt;
        /// 0)" for the input "x &gt; 0".
        /// </summary>
        public GenSimpleIf(string cond, IGenMultiLine then)
            : base("(" + cond + ")", "{", "}")
        {
            Add(then);
        }

        public override string Declarator
        {
            get { return "if"; }
        }

        protected override IGenMultiLine InternalClone()
        {
            throw new NotImplementedException();
        }

        public string Condition
        {
            get { return Identifier; }
        }
    }

    public class GenForeach : BaseBlock<IGenMultiLine>
    {
        /// <summary>
        /// The iteration text, such as "var i in items", is wrapped in parentheses in the same way.
        /// </summary>
        public GenForeach(string iteration, IGenMultiLine body)
            : base("(" + iteration + ")", "{", "}")
        {
            Add(body);
        }

        public override string Declarator
        {
            get { return "foreach"; }
        }

        protected override IGenMultiLine InternalClone()
        {
            throw new NotImplementedException();
        }
    }
}
