/*
 * Adds methods to classes and other namespace elements. The header line goes into the element
 * itself, or into the section of its first visibility when it has a Creator. For classes the full
 * method, renamed with the class prefix, goes to the unit's implementation section. Static methods
 * are handed to the namespace instead.
 */
using System;
using System.Linq;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Delphi
{
	public static class GenNamespaceElementHelper
	{
		public static bool TryAddMethod<TElement>(this IGenNamespaceElement<TElement> element, TElement obj)
			where TElement : IDeepCloneable<TElement>,IIdentifiable
		{
			// Non-methods return false so the caller can add them in another way.
			if (!(obj is IGenMethod method))
				return false;
			if (method.Mode.HasFlag(GenMemberMode.Static))
			{
				element.Namespace.Add(method);
				return true;
			}

			var declLine = method.DeclaratorLine(-1, true);

			if (element.Creator == null)
				element.AddSingle(declLine);
			else
				foreach (var visibility in VisibilityModes.Where(visibility => method.Mode.HasFlag(visibility)))
					if (Enum.TryParse(visibility.ToStableName(), out GenSectionKind secKind))
					{
						element[secKind].AddSingle(declLine);
						break;
					}

			if (!method.InterfaceMethod && element is IGenClass)
			{
				// For class TFoo and method Bar this gives "TFoo.Bar". Override is cleared for the
				// body, while the header built earlier keeps the short name and the directive.
				method.Identifier = element.Identifier + "." + method.Identifier;
				method.Mode = method.Mode & ~GenMemberMode.Override;
				element.Namespace[GenSectionKind.Implementation].Add(method);
			}
			return true;
		}

		/// <summary>
		/// Visibilities that can be member of section
		/// </summary>
		static readonly GenMemberMode[] VisibilityModes = new[]
													{
														GenMemberMode.Private,
														GenMemberMode.Protected,
														GenMemberMode.Public,
														GenMemberMode.Published,
													};
	}
}
