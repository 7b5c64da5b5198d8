/*
 * A Delphi assignment statement, writing ":=" between the two sides BaseAssignment holds.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.StructuredStatements;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenAssignment : BaseAssignment
    {
        public GenAssignment(string leftHandSide, IGenMultiLine rightHandSide)
            : base(leftHandSide, rightHandSide)
        {
        }

        protected override string AssignmentOperator()
        {
            return ":=";
        }

        protected override IGenMultiLine InternalClone()
        {
            // MemberwiseClone leaves RightHandSide shared with this object, so the clone gets its
            // own from Copy() and drops ToReplace.
            var clone = (GenAssignment) MemberwiseClone();
            clone.RightHandSide = RightHandSide.Copy();
            clone.ToReplace = null;
            return clone;
        }

        /// <summary>
        /// Nothing more to copy: InternalClone has already set both members.
        /// </summary>
        protected override void InternalCloneMembers(IGenMultiLine clone)
        {
        }
    }
}
