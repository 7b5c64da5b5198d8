/*
 * Renders one enum member as its identifier plus an optional explicit value, terminated by a
 * comma. When a value is present, the suffix for the literal comes from the parent enum's base
 * type.
 */
using System;
using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Generator.Base.Enums;

namespace SYDENOR.Code.Generator.CSharp
{
  public class GenEnumConstant : BaseEnumConstant
  {
    /// <summary>
    /// An indent of -1 is passed on to BaseEnumConstant unchanged.
    /// </summary>
    public GenEnumConstant( String id )
      : this( -1, id )
    {
    }

    public GenEnumConstant( Int32 indent, String id )
      : base( indent, id, ",", null )
    {
    }

    public override IGenEnumConstant DeepCloneOp()
    {
      var tmpResult = new GenEnumConstant( Indent, Identifier );

      return tmpResult;
    }

    protected override String ConstructString()
    {
      // Content must be refreshed here, because Constant or Parent may have changed since
      // construction.
      Content = Identifier + ValueToString();

      return base.ConstructString();
    }

    private String ValueToString()
    {
      if ( !Constant.HasValue )
        return "";

      // A value needs the parent enum to find the base type, so a valued constant without a parent
      // throws.
      if ( Parent == null )
        throw new ArgumentNullException( "Parent", "This enum constant is not part of an enum!" );

      var  suffix = "";
      Type dotNetType;

      // If there is no base type, or it has no .NET type, the suffix stays empty and the value is
      // written bare, e.g. " = 5".
      if ( Parent.BaseType != null && Parent.BaseType.TryToDotNetType( out dotNetType ) )
      {
        String keyword;

        Integral.TryToIntegralType( dotNetType, out keyword, out suffix );
      }

      return " = " + Constant.Value + suffix;
    }
  }
}
