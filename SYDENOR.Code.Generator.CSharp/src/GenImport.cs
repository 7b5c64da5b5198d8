/*
 * Emits a "using" directive line for one namespace. A string converts implicitly to an import at
 * indent 1.
 */
using System;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Code.Generator.CSharp
{
  public class GenImport : BaseImport
  {
    public GenImport( String import )
      : this( 1, import )
    {
    }

    /// <summary>
    /// The directive is "using " + import + ";", e.g. "System.Linq" gives "using System.Linq;".
    /// </summary>
    public GenImport( Int32 indent, String import )
      : base( indent, @"using ", import, ";" )
    {
    }

    public static implicit operator GenImport( String id )
    {
      var tmpResult = new GenImport( id );

      return tmpResult;
    }

    protected override IGenImport InternalClone( Int32 indent, String import )
    {
      var tmpResult = new GenImport( indent, import );

      return tmpResult;
    }
  }
}
