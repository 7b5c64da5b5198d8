/*
 * Maps between .NET types, type-name strings and C# type mirrors. The static fields cache tuples
 * for common types. The static constructor registers ToCSDeclDecl as the C# declaration writer and
 * loads those fields into CSharpMapping. CreateFromDotNet parses a name in three ways: it recurses
 * on array suffixes, looks up keywords and the mapping, or else asks a resolver or wraps the raw
 * name. TryToDotNetType goes the other way, and ToCSDeclDecl writes a mirror back as text.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.DebuggingHelper;
using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
  /// <summary>
  /// All "System" type name mappings are removed, i.e. void == System.Void == void
  /// </summary>
  public class GenTypeMirror
    : BaseTypeMirror
  {
    /// <summary>
    /// .net uses the CTS = Common Type System. This 'language' mirror is an "abstract"/[Cil] mirror to .net.
    /// </summary>
    private static readonly TypeMirrorMappings CSharpMapping = new TypeMirrorMappings();


    /// <summary>
    /// Regular Expression to find out whether the type is an array type. Supports jagged arrays and specified dimensions.
    /// </summary>
    private static readonly Regex CheckIfArray = new Regex( @"
            (?<base>[^\[]+)
            (    
              (\[ (
                     (?<dimRange>
                          (?<left> (\d+ | \*)  ) 
                          \.\. 
                          (?<right> (\d+ | \* ) )
                     )
                  |  (?<dimDyn>)
                  )
              \])+
            )",
                                                           RegexOptions.ExplicitCapture
                                                           | RegexOptions.CultureInvariant
                                                           | RegexOptions.IgnorePatternWhitespace
      );

    #region Most used fields or reference types

    /// <summary>
    /// Tuple for byte type
    /// </summary>
    public readonly static ITypeTuple Byte = Create( typeof( Byte ) );

    /// <summary>
    /// Tuple for signed byte type
    /// </summary>
    public readonly static ITypeTuple Sbyte = Create( typeof( SByte ) );

    /// <summary>
    /// Tuple for int type
    /// </summary>
    public readonly static ITypeTuple Int32 = Create( typeof( Int32 ) );

    /// <summary>
    /// Tuple for unsigned int type
    /// </summary>

    public readonly static ITypeTuple UInt32 = Create( typeof( UInt32 ) );
            

    /// <summary>
    /// Tuple for short type
    /// </summary>
    public readonly static ITypeTuple Int16 = Create( typeof( Int16 ) );

    /// <summary>
    /// Tuple for unsigned short type
    /// </summary>
    public readonly static ITypeTuple UInt16 = Create( typeof( UInt16 ) );
            

    /// <summary>
    /// Tuple for long type
    /// </summary>
    public readonly static ITypeTuple Int64 = Create( typeof( Int64 ) );

    /// <summary>
    /// Tuple for unsigned long type
    /// </summary>
    public readonly static ITypeTuple UInt64 = Create( typeof( UInt64 ) );
            

    /// <summary>
    /// Tuple for char type
    /// </summary>
    public readonly static ITypeTuple Char = Create( typeof( Char ) );

    /// <summary>
    /// Tuple for string type
    /// </summary>
    public readonly static ITypeTuple String = Create( typeof( String ) );

    /// <summary>
    /// Tuple for System.Object
    /// </summary>
    public readonly static ITypeTuple Object = Create( typeof( object ) );

    /// <summary>
    /// Tuple for Guid type
    /// </summary>
    public readonly static ITypeTuple Guid = Create( typeof( Guid ) );



    /// <summary>
    /// Tuple for void type
    /// </summary>
    public readonly static ITypeTuple Void
    = new TypeTuple( typeof( void ), new GenTypeMirror( "void") );

    /// <summary>
    /// Tuple for Boolean type
    /// </summary>
    public readonly static ITypeTuple Boolean = Create(typeof( bool ));


    /// <summary>
    /// Tuple for floating point type
    /// </summary>
    public readonly static ITypeTuple Single = Create( typeof( Single ) );

    /// <summary>
    /// Tuple for double floating point type
    /// </summary>
    public readonly static ITypeTuple Double = Create( typeof( Double ) );

    /// <summary>
    /// Tuple for decimal type
    /// </summary>
    public readonly static ITypeTuple Decimal = Create( typeof( Decimal ) );

    /// <summary>
    /// Tuple for date/time type
    /// </summary>
    public readonly static ITypeTuple DateTime = Create( typeof( DateTime ) );
    #endregion

    /// <summary>
    /// Static field initializers run before this body, in declaration order. So CSharpMapping and
    /// every cached tuple exist when the fields are added to the map.
    /// </summary>
    static GenTypeMirror()
    {
      // Registers the handler that ToNativeDecl uses for Language.CS. IGenTypeMirrorEx forces this
      // constructor to run before its first conversion.
      NativeDeclaration.Register( Language.CS, new ValueOfLanguage( ToCSDeclDecl ) );
      CSharpMapping.AddFieldsToTypeMirrorMap( typeof( GenTypeMirror ) );
    }

    private static ITypeTuple Create( System.Type type )
    {
      // The identifier is type.FullName, e.g. "System.Int32". The primitive flag follows
      // Type.IsPrimitive, so String, Decimal, DateTime and Guid are not primitive.
      return new TypeTuple( type, new GenTypeMirror( type) );
    }



    private GenTypeMirror( System.Type type )
    : base( type.FullName, Language.CS, type.IsPrimitive )
    {
    }

    /// <summary>
    /// Used for Void and for clones, where the identifier is given directly; for Void it is the
    /// keyword "void" instead of a full name.
    /// </summary>
    private GenTypeMirror( string id, bool primitive=false, bool nullable=false) : base( id, Language.CS, primitive, nullable)
    {
    }

    private static ITypeTuple FindPredefined( String typeName)
    {
      // The switch below sees the trimmed name, but the Type.GetType fallback uses the name as
      // given.
      String trimmedTypeName = TypeMirrorMappings.TrimSystemNamespace( typeName );
      ITypeTuple primitiveType ;

      switch( trimmedTypeName )
      {
        // Only these keywords are matched here. Each case returns Copy() of the cached tuple
        // rather than the shared instance.
        case "short": return Int16.Copy();
        case "ushort": return UInt16.Copy();
        case "int": return Int32.Copy();
        case "uint": return UInt32.Copy();
        case "long": return Int64.Copy();
        case "ulong": return UInt64.Copy();
        case "bool": return Boolean.Copy();
        case "float": return Single.Copy();
        case "void": return Void.Copy();
        default:
          {
            // Other names go to CSharpMapping; if it finds nothing, primitiveType is null and the
            // fallback applies.
            CSharpMapping.TryLocalToMirror( trimmedTypeName, out primitiveType );

            // The fallback tuple has no mirror, and its .NET type is null when Type.GetType cannot
            // find the name, since throwOnError is false. So this method never returns null, and
            // callers must check DotNet and Mirrored.
            var tmpResult = primitiveType.CopyIfNotNull() ??
                            new TypeTuple( Type.GetType(typeName, false), null );

            return tmpResult ;
          }

      }
    }

    /// <summary>
    /// Creates from .net.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="userDefined">if not <c>null</c>, the type is a <see cref="IUserDefinedType"/></param>
    /// <param name="resolver">The resolver.</param>
    /// <returns></returns>
    public static ITypeTuple CreateFromDotNet( String type, IUserDefinedType userDefined = null, ITypeResolver resolver = null )
    {
      ITypeTuple tmpResult = CreateFromDotNetRecursive( type,  userDefined, resolver );

      return tmpResult;
    }

    private static ITypeTuple CreateFromDotNetRecursive( string type, IUserDefinedType userDefined, ITypeResolver resolver )
    {
      // Spaces are removed only for matching. Example: "int[0..9][]" gives base "int", one
      // dimRange capture "0..9" and one empty dimDyn capture. A bare size like "[3]" or a rank
      // like "[,]" does not match, so such names are not parsed as arrays here.
      Match mch_dim = CheckIfArray.Match( type.Replace( " ", "" ) );

      if ( mch_dim.Success )
      {
        // The element type is resolved by the same rules, so "int" becomes a copy of Int32.
        ITypeTuple @base = CreateFromDotNetRecursive(
        mch_dim.Groups["base"].Value,
        userDefined,
        resolver
        );

        // Range and dynamic dimensions are added to the element's mirror in two passes. Only the
        // dynamic pass gets a resolver, wrapping ResolveConstant when a resolver is supplied.
        ITypeMirrorEx.FillDimensionsList(
        @base.Mirrored,
        mch_dim,
        mch_dim.Groups["dimRange"].Captures);

        ITypeMirrorEx.FillDimensionsList( @base.Mirrored,
                                          mch_dim,
                                          mch_dim.Groups["dimDyn"].Captures,
                                          resolver != null ? new ConstantResolver( resolver.ResolveConstant ) : null
                                          );

        return TryGetArrayType( @base );
      }
      ITypeTuple findPredefined = FindPredefined( type );

      // Succeeds only when both sides are known. A fallback tuple from FindPredefined has no
      // mirror and falls through.
      if ( findPredefined != null && findPredefined.DotNet != null && findPredefined.Mirrored != null) // e.g. System.String)
        return findPredefined;

      // A resolver is consulted only for non-user-defined types, and its answer is returned even
      // if null.
      if ( null != resolver && null == userDefined )
      {
        return resolver.ResolveType( type, false, true ).CopyIfNotNull();
      }


      // The last resort keeps the caller's string, spaces included, as the identifier, with no
      // .NET type and with userDefined attached.
      return new TypeTuple( null, new GenTypeMirror( type ), userDefined );
    }

    public static ITypeTuple CreateFromDotNet( Type type, bool fullName )
    {
      IGenTypeMirror result;

      // A direct mapping hit skips string parsing; otherwise the name goes through the string
      // overload without a resolver.
      if ( CSharpMapping.TryDotNetToMirror( type, out result ) && result!=null)
        return new TypeTuple( type, result );

      return CreateFromDotNet( fullName ? type.FullName : type.Name );
    }

    protected override IGenTypeMirror InternalClone()
    {
      var tmpResult = new GenTypeMirror( Identifier, IsPrimitive, IsNullable );

      return tmpResult;
    }

    public override Boolean TryToDotNetType( out Type dotNetType )
    {
      // The reverse lookup uses this mirror's own identifier, so a "System.Int32" mirror maps back
      // to typeof(int).
      var predefined = FindPredefined( Identifier );

      // When the identifier is unknown, predefined.DotNet is null and is handed to GetNullable as
      // is.
      dotNetType = predefined != null ? GetNullable( predefined.DotNet ) : null;

      // The array shape is applied after the nullable wrap, using this mirror's dimensions.
      if ( dotNetType != null && IsArrayType )
        dotNetType = TryGetArrayType( this, dotNetType ).DotNet;

      return dotNetType != null;
    }


    private Type GetNullable( Type dotNet )
    {
      // Builds the CLR name "System.Nullable`1[System.Int32]" from the open type's full name and
      // dotNet's text, then resolves it with Type.GetType.
      Func< Type > lNullableToDotNet = () => Type.GetType( string.Format( "{0}`1[{1}]", typeof( Nullable ).FullName, dotNet ) );
      // Non-nullable mirrors return the given type unchanged.
      var          lTmpResult        = IsNullable ? lNullableToDotNet.Debug() : dotNet;

      return lTmpResult;
    }

    /// <summary>
    /// Registered as the C# declaration writer. It accepts only Language.CS and uses the
    /// identifier, array dimensions and nullability of the mirror.
    /// </summary>
    private static string ToCSDeclDecl(IGenTypeMirror @this, Language language, bool stripNamespace = false, bool specificArrayDimensions = false, IAlias alias = null)
    {
      if ( language != Language.CS )
      {
        throw new ArgumentException(string.Format( "This method can only handle {0}", Language.CS ), "language");
      }
      string id;

      // Identifiers from .NET-compatible languages are used as is; Pascal-style ones are converted
      // with DelphiToDotNetName, and any other language throws.
      if ( @this.DeclaredLanguage.IsDotNetNamingCompatible() )
      {
        id = @this.Identifier;
      }
      else if ( (@this.DeclaredLanguage.IsPascalNamingCompatible() ) )
      {
        id = @this.Identifier.DelphiToDotNetName();
      }
      else
      {
        throw  new ArgumentException("Cannot handle this mirror", "this");
      }

      // A missing bound prints "*", and numbers use invariant culture, matching the syntax
      // CheckIfArray accepts.
      Func<int?, string> dimensionValueToString = pDim => pDim==null ? "*" : pDim.Value.ToString( System.Globalization.CultureInfo.InvariantCulture );

      // Ranges are written only when specificArrayDimensions is set, giving e.g. "0 .. 9".
      // CreateFromDotNetRecursive strips the spaces before matching, so this form parses back.
      Func<Dimension, string> dimensionToString = pDim => specificArrayDimensions 
                                                         ? string.Format("{0} .. {1}",dimensionValueToString(pDim.FromIncl), dimensionValueToString(pDim.ToIncl))
                                                         : "";

      if ( @this.IsArrayType )
      {
        // Example: identifier "System.Int32" with dimensions 0..9 and an open one gives
        // "System.Int32[0 .. 9][* .. *]" when specific, or "System.Int32[][]" when not.
        var res = @this.Dimensions.Aggregate(id, ( pCurrent, pDim )=> string.Format("{0}[{1}]", pCurrent, dimensionToString(pDim)));

        return res;
      }

      // "?" is added only for non-array types, because the array branch returns before reaching
      // this point.
      return id + ( @this.IsNullable ? "?":"");
    }

    public static ITypeTuple CreateFromDotNet(IFullyQualifiedName fqnMirrored, IUserDefinedType userDefinedType = null)
    {
      // No resolver is passed, so names that are not user-defined and are not found are wrapped as
      // raw mirrors.
      var result = CreateFromDotNet( fqnMirrored.FullyQualified, userDefinedType);

      return result;
    }
  }
}
