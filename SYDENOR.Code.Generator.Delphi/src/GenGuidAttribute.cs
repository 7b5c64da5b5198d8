/*
 * Builds a Delphi attribute of type TGUID whose value is the GUID in braced "B" format,
 * upper-cased and wrapped in single quotes.
 */
using System;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.Members;

namespace SYDENOR.Code.Generator.Delphi
{
	public class GenGuidAttribute:BaseAttribute
	{
		public GenGuidAttribute(Guid guid):base(GenTypeMirror.Guid, guid.ToString("B").ToUpperInvariant().Quote("'","'"), "")
		{}
	}
}
