/*
 * Builds Delphi compiler directive lines by wrapping the given text in curly braces through
 * TextHelpers.Quote; FromString performs the same construction but returns it as IGenDirective.
 */
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Code.Generator.Delphi
{
	public sealed class GenDirective:BaseDirective
	{
		public GenDirective(string content):base(new BaseLine(0,TextHelpers.Quote(content,"{","}")))
		{}

		public static IGenDirective FromString(string content)
		{
			return new GenDirective(content);
		}
	}
}
