/*
 * Adapts fully qualified names to Delphi, where an underscore separates the namespace part from
 * the simple name.
 */
using System;
using System.Linq;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Delphi
{
    public class FullyQualifiedName : BaseFullyQualifiedName
    {
		static readonly string DelphiNamespaceSeperatorString = DelphiNamespaceSeperatorChar.ToString();

        private const char DelphiNamespaceSeperatorChar = '_';

		/// <summary>
		/// The split index is the last underscore, so for "A_B_C" it is 3 and "C" is the simple
		/// name; without an underscore LastIndexOf gives -1.
		/// </summary>
		public FullyQualifiedName(string fullyQualified) 
			: base(fullyQualified, fullyQualified.LastIndexOf(DelphiNamespaceSeperatorChar))         
		{ }
		
		public FullyQualifiedName(IFullyQualifiedName copy) 
			: base(copy, DelphiNamespaceSeperatorChar)
		{ }


        public static bool IsFullyQualifiedIdentifier(string identifier)
        {
            // "A_B" counts as qualified, but "_A_B" and "AB" do not, because a leading underscore
            // is not taken as a separator.
            return identifier.Contains(DelphiNamespaceSeperatorChar) && !identifier.StartsWith(DelphiNamespaceSeperatorString);
        }
	}
}
