/*
 * Wraps a fixed list of raw statement strings as an anonymous body with no identifier and no
 * surrounding blank lines. Each statement becomes its own indented line with the default ";"
 * ending. Any replacers registered on the base class are applied to that line.
 */
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Extension.ObjectHelper;

namespace SYDENOR.Code.Generator.Base.GenerateSupport
{
    public class GenAnonBody : BaseMultiLine
    {
        private readonly string[] _statements;

        #region Constructors

        public GenAnonBody(params string[] statements)
            : base(null, false)
        {
            _statements = statements;
        }

        public GenAnonBody(IEnumerable<string> statements)
            : this(statements.ToArray())
        {
        }

        #endregion

        #region DeepCloneable methods

        protected override void InternalCloneMembers(IGenMultiLine clone)
        {
        }

        protected override IGenMultiLine InternalClone()
        {
            // The array copy gives the clone its own statement array; the base DeepCloneOp then
            // copies the replacers onto it.
            return new GenAnonBody(_statements.Clone() as string[]);
        }

        #endregion

        public override IEnumerable<IGenLine> Lines(int indent)
        {
            // The sequence is lazy, so every enumeration builds fresh lines and runs the replacers
            // again on each one.
            return _statements.Select(
                stmt =>
                Replace(new BaseLine(indent, stmt)));
        }

        public override string ToString()
        {
            // Joins the raw statements with "\n", without indentation, ";" endings or replacer
            // substitution.
            return string.Join("\n", _statements);
        }

        public override string ToCode()
        {
            return ToString();
        }
    }
}
