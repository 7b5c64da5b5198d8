/*
 * Builds a Delphi if-then whose body sits in a Begin section, adding the body parts in the given
 * order and closing with "end" or "end;".
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Delphi
{
    public partial class GenSimpleIfThen
    {
        /// <param name="hasMore">an <c>else</c> follows: the block ends without a semicolon</param>
        public GenSimpleIfThen(string condition, bool hasMore, params IGenMultiLine[] bodyParts)
            : base(condition, "then", hasMore ? "end" : "end;", null, k => new GenSection(GenSectionKind.Begin))
        {
            foreach (var bodyPart in bodyParts)
            {
                Add(bodyPart);
            }
        }
    }
}
