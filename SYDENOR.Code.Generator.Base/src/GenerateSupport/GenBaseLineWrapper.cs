/*
 * Adapts one IGenLine into a multi-line element so a single line can sit among block members.
 * Listing it re-indents the line to the caller's depth and yields it once, after Replace.
 */
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.GenerateSupport
{
	public class GenBaseLineWrapper : BaseMultiLine
	{
        public GenBaseLineWrapper(IGenLine line) 
            : base(null, false)
		{
            Line = line;
		}


        public override IEnumerable<IGenLine> Lines(int indent)
        {
            // This sets the indent on the wrapped line object itself, so each listing overwrites
            // the indent left by the previous one.
            Line.Indent = indent;
            yield return Replace(Line);
        }


        public IGenLine Line { get; set; }

        protected override IGenMultiLine InternalClone()
        {
            var clone = (GenBaseLineWrapper) MemberwiseClone();
            clone.Line = Line.DeepCloneOp();
            clone.ToReplace = null;
            return clone;
        }

        protected override void InternalCloneMembers(IGenMultiLine clone) { }



        public override string ToString()
        {
            return Line.ToString();
        }
    }
}
