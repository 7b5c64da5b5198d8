/*
 * Emits a jagged or multi-dimensional array field with an initializer block. The Dimensions array
 * drives two renderings: the declared type shows only brackets and commas, while the "new"
 * expression after "=" also carries fixed sizes. A null Identifier produces an element nested in
 * an outer initializer, with no declaration part and a trailing "}," instead of "};".
 */
using System;
using System.Linq;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
  public class GenJaggedArray<TElement>
    : BaseBlock<TElement>
    where TElement : class, IDeepCloneable<TElement>, IIdentifiable // mainly for deep cloning
  {
    /// <summary>
    /// Maps each dimension code to one bracket: a positive size n gives "[n]", DynDim (-1) gives
    /// "[]", and -k for k &gt; 1 gives k-1 commas. Example: {3, -1, -2} gives "[3][][,]".
    /// </summary>
    private static Func<String, Int32, String> concatDims =
    ( pCurrent, pDim ) => pCurrent + "[" + ( ( pDim < DynDim ) ? StringEx.Repeat( ",", -pDim - 1 ) : ( ( pDim > DynDim ) ? pDim.ToString() : "" ) ) + "]";

    /// <summary>
    /// Being a const, it is usable in the static lambdas above regardless of field initialization
    /// order.
    /// </summary>
    private const Int32 DynDim = -1;

    /// <summary>
    /// Same codes as concatDims, but sizes are dropped: only the comma text for -k is passed to
    /// TextHelpers.Quote with "[" and "]".
    /// </summary>
    private static Func<String, Int32, String> quotedDims =
    ( pCurrent, pDim ) => pCurrent + TextHelpers.Quote( ( pDim < DynDim ) ? StringEx.Repeat( ",", -pDim - 1 ) : "", "[", "]", true );


    public GenJaggedArray(
      String id,
      ITypeTuple type,
      GenMemberMode flags,
      params Int32[] dimensions )
      : base( id, "{", "}" )
    {
      MemberModes = flags;
      Dimensions = dimensions;
      Type = type;
    }

    public GenMemberMode MemberModes { get; set; }
    public Int32[] Dimensions { get; set; }
    public ITypeTuple Type { get; set; }

    public override String Declarator
    {
      get
      {
        // The modifiers come from ToCSDecl with the element type, followed by the element type.
        var tmpRes   = (MemberModes.ToCSDecl( Type ) + " " + Type.ToCSDecl() );
        var allDecls = Dimensions.Aggregate( tmpRes, quotedDims );

        return allDecls;
      }
    }

    protected override IGenMultiLine InternalClone()
    {
      var tmpResult = new GenJaggedArray<TElement>( Identifier, Type, MemberModes, Dimensions );

      return tmpResult;
    }

    public override IGenLine DeclaratorLine( Int32 indent, Boolean inDefinition = false )
    {
      // With an Identifier, the line is "Declarator Identifier = new Type" followed by the sized
      // brackets. Example: dimensions {2, -1} give "...= new T[2][]" and open with "{".
      var declComplete = ( Identifier != null ? Declarator + " " + Identifier + " = " : "" ) +
                         ( "new " + Type.ToCSDecl() );
      var allNews      = Dimensions.Aggregate( declComplete, concatDims );
      var tmpResult    = new BaseLine( indent, allNews, "{" );

      return tmpResult;
    }

    protected override IGenLine BlockEnd( Int32 indent )
    {
      // "};" ends a named declaration statement, while "}," separates nested unnamed elements
      // inside the parent initializer.
      var tmpResult = new BaseLine( indent, "", "}" + ( Identifier == null ? "," : ";" ) );

      return tmpResult;
    }
  }
}
