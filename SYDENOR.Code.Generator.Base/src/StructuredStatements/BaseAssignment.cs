/*
 * Base class for generated assignment statements. Subclasses supply only the operator text. Lines
 * takes the right-hand side's lines, indented one level deeper, and places the left-hand side and
 * the operator in front of the first of them. ToString joins the resulting lines with newlines.
 */
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYDENOR.Code.Generator.Base.StructuredStatements
{
    public abstract class BaseAssignment : BaseMultiLine, IGenAssignment
    {
        /// <summary>
        /// Subclasses return the operator text, which is placed between single spaces.
        /// </summary>
        protected abstract String AssignmentOperator();


        protected BaseAssignment(String leftHandSide, IGenMultiLine rightHandSide)
            : base(leftHandSide, false)
        {
            LeftHandSide = leftHandSide;
            RightHandSide = rightHandSide;
        }

        #region IGenAssignment Members

        public MirroringSupport.IGenTypeMirror Type { get; set; }
        public String LeftHandSide { get; set; }
        public IGenMultiLine RightHandSide { get; set; }

        public override IEnumerable<IGenLine> Lines(int indent)
        {
            var count = 0;

            // An empty right-hand side yields no lines, so the left-hand side is not emitted at
            // all; a null right-hand side throws when enumeration starts.
            foreach (var line in RightHandSide.Lines(indent + 1))
            {
                // Only the first line gets the prefix, and count keeps rising so that later lines
                // pass through unchanged as continuation lines.
                if (count++ == 0)
                {
                    line.Content = LeftHandSide + " " + AssignmentOperator() + " " + line.Content;
                    // Undoes the extra level requested above; for example, with indent 0, left
                    // side "x", operator ":=" and first line "1" at indent 1, the result is "x :=
                    // 1" at indent 0, while later lines stay at indent 1.
                    line.Indent = line.Indent - 1;
                }

                yield return line;
            }
        }

        #endregion

        #region Object's Members

        public override String ToString()
        {
            // Starts from indent 0 and joins each line's ToString with "\n".
            return Lines(0).Join("\n", 
                (pLine) => pLine.ToString()
                );
        }

        #endregion
    }
}
