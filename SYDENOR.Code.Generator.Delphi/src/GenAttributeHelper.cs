/*
 * Joins the non-null attributes of a possibly null sequence into one bracketed Delphi list. For
 * example, A and B give "[A,B]" followed by a vertical tab, and no attributes give an empty
 * string.
 */
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Generator.Base.Members;

namespace SYDENOR.Code.Generator.Delphi
{
	public static class GenAttributeHelper
	{
		public static string ToDelphiDecl(this IEnumerable<IGenAttribute> attributes)
		{
			var attr = attributes != null ? attributes.Where(pAttribute => pAttribute!=null).ToList() : new List<IGenAttribute>();
			if (attr.Count <= 0)
				return "";
			return string.Format("[{0}]{1}",string.Join(",",attr),"\v");
		}
	}
}
