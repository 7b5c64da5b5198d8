/*
 * Renders C# attribute usages. GenAttribute builds one attribute's text from its type and optional
 * named or positional arguments, and GenAttributeHelper joins a sequence of attributes into one
 * bracketed section. The opening text, which includes the argument list, and the closing
 * parenthesis are handed to BaseAttribute separately.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;

///<summary>Handling of attributes</summary>
namespace SYDENOR.Code.Generator.CSharp
{
  public class GenAttribute : BaseAttribute
  {
    /// <summary>
    /// The declaration text gets "(" and the arguments but not the ")". Terminate supplies that,
    /// and both parts are empty when there are no arguments.
    /// </summary>
    public GenAttribute(ITypeTuple type, params Tuple<string, string>[] parameters)
      : base(type, type.ToCSDecl() + Generate(parameters), Terminate(parameters), parameters)
    {
    }

    private static string Terminate( ICollection<Tuple<string, string>> parameters )
    {
      return parameters != null && parameters.Count != 0 ? ")" : "";
    }

    /// <summary>
    /// Item1 is a name and Item2 a value. Both set gives "Name = value", a name alone gives just
    /// the name, and no name gives the value alone. Example: ("Size","4") and (null,"1") give
    /// "(Size = 4, " plus a form feed and "1".
    /// </summary>
    private static string Generate( ICollection<Tuple<string, string>> parameters )
    {
      return (parameters == null || parameters.Count == 0)
                 ? String.Empty
                 : "(" +
                   String.Join(", \f", parameters.Select(p => (!String.IsNullOrEmpty(p.Item1))
                                                                ? p.Item1 + (p.Item2 != null ? " = " + p.Item2 : "")
                                                                : p.Item2
                                                        ));
    }
  }


  /// <summary>
  /// Helper Methods related to <see cref="GenAttribute"/>
  /// </summary>
  public static class GenAttributeHelper
  {
    /// <summary>
    /// Converts the attributes to CS declaration.
    /// </summary>
    /// <param name="attributes">The attributes.</param>
    /// <returns>CS declaration string</returns>
    public static String ToCSDecl( this IEnumerable<IGenAttribute> attributes )
    {
      // Null entries are dropped. With none left the result is empty; otherwise each attribute's
      // ToString text is joined by a comma plus vertical tab inside one pair of brackets, followed
      // by a further vertical tab.
      var lst = attributes == null ? new List<IGenAttribute>()
                                   : attributes
                                       .Where( ( pAttribute ) => pAttribute != null )
                                       .ToList();

      return ( lst.Count <= 0 )
               ? String.Empty
               : String.Format( "[{0}]{1}", String.Join( ",\u000B", lst ), ( "\u000B" ) );
    }
  }

}
