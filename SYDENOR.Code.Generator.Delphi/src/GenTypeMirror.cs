/*
 * Maps between .NET types and Delphi type names and renders Delphi type declarations. The static
 * constructor registers ToDelphiDecl as the Pascal renderer and loads the static type fields, plus
 * a few extra .NET types, into DelphiMapping. CreateFromDelphi parses text by peeling array
 * prefixes recursively. It resolves the base name through IsPredefined: keyword table, then
 * DelphiMapping, then Type.GetType. The collected dimensions go through ReverseArrayDimensions
 * once. ToDelphiDecl goes the other way, choosing a name and wrapping it in one array level per
 * dimension. GenTypeMirrorHelper forces the static constructor to run before rendering.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Delphi
{
	public class GenTypeMirror:BaseTypeMirror
	{
		/// <summary>
		/// Each field pairs a .NET type with its Delphi name, flagged primitive per
		/// Type.IsPrimitive, so String, Object, DateTime, Guid, Void, Decimal and Variant are
		/// non-primitive.
		/// </summary>
		public static readonly ITypeTuple Byte=Create(typeof(byte),"Byte");
		public static readonly ITypeTuple Sbyte= Create(typeof(sbyte),"ShortInt");
		public static readonly ITypeTuple Int32= Create(typeof(int),"LongInt");
		public static readonly ITypeTuple Uint32= Create(typeof(uint),"LongWord");
		public static readonly ITypeTuple Int16= Create(typeof(short),"SmallInt");
		public static readonly ITypeTuple UInt16= Create(typeof(ushort),"Word");
		public static readonly ITypeTuple Int64= Create(typeof(long),"Int64");
		public static readonly ITypeTuple UInt64= Create(typeof(ulong),"UInt64");
		public static readonly ITypeTuple Char= Create(typeof(char),"Char");	
		public static readonly ITypeTuple String= Create(typeof(string),"WideString");
		public static readonly ITypeTuple Object= Create(typeof(object),"TObject");
		[UsedImplicitly]
		public static readonly ITypeTuple DateTime= Create(typeof(DateTime),"TDateTime");
		public static readonly ITypeTuple Guid= Create(typeof(Guid),"TGUID");
		public static readonly ITypeTuple Void= Create(typeof(void),"void");
		public static readonly ITypeTuple Boolean=Create(typeof(bool),"WordBool");
		public static readonly ITypeTuple Single=Create(typeof(float),"Single");
		public static readonly ITypeTuple Double=Create(typeof(double),"Double");
		public static readonly ITypeTuple Decimal=Create(typeof(decimal),"Currency");
		public static readonly ITypeTuple Variant=Create(typeof(Object),"Variant");
		/// <summary>
		/// These are name-only mirrors; the static constructor ties Component, SuperArray and
		/// SuperObjectIface to .NET types.
		/// </summary>
		public static readonly IGenTypeMirror SuperObjectIface=new GenTypeMirror("ISuperObject");
		public static readonly IGenTypeMirror SuperObjectClass=new GenTypeMirror("TSuperObject");
		public static readonly IGenTypeMirror SuperArray=new GenTypeMirror("TSuperArray");
		public static readonly IGenTypeMirror Component=new GenTypeMirror("TComponent");
		
		/// <summary>
		/// Shared table that TryParseDelphiType consults by Delphi name and TryCSharpToDelphi
		/// consults by .NET type.
		/// </summary>
		private static readonly TypeMirrorMappings DelphiMapping= new TypeMirrorMappings();
		private static ITypeTuple Create(Type type,string mirror)
		{
			return new TypeTuple(type,new GenTypeMirror(mirror,type.IsPrimitive));
		}

		/// <summary>
		/// Static field initializers run before this body, so AddFieldsToTypeMirrorMap sees
		/// populated fields and DelphiMapping already exists.
		/// </summary>
		static GenTypeMirror()
		{
			NativeDeclaration.Register(Language.Pascal,new ValueOfLanguage(ToDelphiDecl));

			DelphiMapping.AddFieldsToTypeMirrorMap(typeof(GenTypeMirror));
			DelphiMapping.AddToMirror(typeof(System.ComponentModel.Component), Component);
			DelphiMapping.AddToMirror(typeof(JArray),SuperArray);
			DelphiMapping.AddToMirror(typeof(JObject),SuperObjectIface);
		}

		/// <summary>
		/// Runs on text with spaces removed and array/of lowercased. It matches either one or more
		/// "arrayof" prefixes (one dimDyn capture each) or a single "array[lo..hi,...]of" (one
		/// dimRange capture per range), and base takes the rest up to a semicolon. For example,
		/// "array[0..9,1..3]ofByte" gives two ranges, while "arrayofarray[0..1]ofByte" gives one
		/// dynamic level and the base "array[0..1]ofByte".
		/// </summary>
		private static readonly Regex CheckIfRangedArray=new Regex(@"
            (    
              (?<dimDyn>arrayof)+
            | (array\[
                (
                  (?<dimRange>(?<left>\w+) \.\. (?<right>\w+))
                  [,]?
                )*
              \]of)
            )
            (?<base>[^;]+)",RegexOptions.IgnorePatternWhitespace|RegexOptions.ExplicitCapture|RegexOptions.CultureInvariant);

		/// <summary>
		/// The name comes from the first rule that applies: predefined or mapped type, alias name,
		/// Pascal identifier unchanged, or converted .NET name; anything else throws. Each
		/// dimension then wraps the text in list order, so the last one ends outermost. LongInt
		/// with [0..9, dynamic] and specific bounds renders "array of array[0 .. 9] of LongInt". A
		/// level is plain "array" when specific bounds are off or a bound is missing.
		/// </summary>
		private static string ToDelphiDecl(IGenTypeMirror @this,Language language,bool stripNamespace=false,bool specificArrayDimensions=false,IAlias alias=null)
		{
			if(!language.IsPascalNamingCompatible())
				throw new ArgumentException("Language must be Pascal-compatible","language");
			var predef=IsPredefined(@this.Identifier);
			String id;
			if (predef != null)
				id = predef.Mirrored.Identifier;
			else if(alias!=null && alias.Name!=null)
				id = alias.Name;
			else if(@this.DeclaredLanguage.IsPascalNamingCompatible())
				id = @this.Identifier;
			else if(@this.DeclaredLanguage.IsDotNetNamingCompatible())
				id = DotNetToDelphiName(@this.Identifier,out bool _,stripNamespace:stripNamespace);
			else
				throw new ArgumentException("Cannot handle this mirror","this");
			
			return @this.Dimensions.Select(
				dim =>
					{
						if (!specificArrayDimensions || !dim.FromIncl.HasValue || !dim.ToIncl.HasValue)
							return "array";
						return string.Format("array[{0:d} .. {1:d}]",dim.FromIncl.Value,dim.ToIncl.Value);
					}
				).Aggregate(id,(current,array)=>string.Format("{0} of {1}",array,current));
		}

		private static bool TryParseDelphiType(string typeName, out ITypeTuple mirrored)
		{
			return DelphiMapping.TryLocalToMirror(typeName, out mirrored);
		}

		/// <summary>
		/// Case-insensitive table accepting both C# and Delphi spellings; for example, "int",
		/// "integer" and "longint" all give the LongInt tuple. Other names try DelphiMapping, then
		/// a .NET type lookup, and give null if both fail.
		/// </summary>
		private static ITypeTuple IsPredefined(string typeName)
		{
			switch (typeName.ToLowerInvariant())
			{
				case "byte": return Byte.Copy();
				case "char": return Char.Copy();
				case "shortint": return Sbyte.Copy();
				case "int16":
				case "smallint": return Int16.Copy();
				case "uint16":
				case "word": return UInt16.Copy();
				case "string":
				case "widestring": return String.Copy();
				case "widechar": return Char.Copy();
				case "int":
				case "int32":
				case "integer":
				case "longint": return Int32.Copy();
				case "uint":
				case "cardinal":
				case "longword": return Uint32.Copy();
				case "int64":
				case "long": return Int64.Copy();
				case "uint64": return UInt64.Copy();
				case "void": return Void.Copy();
				case "float": return Single.Copy();
				case "double": return Double.Copy();
				case "decimal": return Decimal.Copy();
				case "bool":
				case "boolean":
				case "wordbool": return Boolean.Copy();
				case "object": return Object.Copy();
				case "variant": return Variant.Copy();
				default:
					{
						ITypeTuple retVal;
						if (TryParseDelphiType(typeName, out retVal)
						    || TryCSharpToDelphi(typeName, out retVal)
							)
							return retVal.CopyIfNotNull();
						return null;
					}
			}
		}

		/// <summary>
		/// Type.GetType with throwOnError false gives null for names it cannot resolve, and the
		/// Type overload then reports false; "System.Int32" resolves, but a bare "Int32" does not.
		/// </summary>
		private static bool TryCSharpToDelphi(string typeName,out ITypeTuple mirrored)
		{
			var type=Type.GetType(typeName,false);
			return TryCSharpToDelphi(type, out mirrored);
		}

		/// <summary> 
		/// Tries to parse object as one of .NET primitive type - type names used are those compilible with C#
		/// </summary>
		/// <param name="type">type you want to parse</param>
		/// <param name="mirrored">out param - returns mirrored type</param>
		private static bool TryCSharpToDelphi(Type type,out ITypeTuple mirrored)
		{
			if (type != null)
			{
				IGenTypeMirror mirror;
				if (DelphiMapping.TryDotNetToMirror(type, out mirror))
				{
					mirrored = new TypeTuple(type, mirror);
					return true;
				}
				// For arrays not in the mapping, the element type is resolved through the public
				// overload and its mirror is cloned. One unbounded Dimension is then added per
				// rank, so int[,] gets two dynamic levels.
				if (type.IsArray)
				{
					var inner =TryCSharpToDelphi(type.GetElementType(), true,true);
					if (inner != null)
					{
						var arrayMirror = (IGenTypeMirror) inner.Mirrored.Clone();
						for (int i = 0; i < type.GetArrayRank(); i++)
							arrayMirror.Dimensions.Add(new Dimension());
						mirrored=new TypeTuple(type,arrayMirror);
						return true;
					}
				}
			}
			mirrored = null;
			return false;
		}

		/// <summary>
		/// The recursion collects dimensions outermost first, whereas ToDelphiDecl treats the last
		/// dimension as outermost; ReverseArrayDimensions is applied once here to the finished
		/// tuple, not at each level.
		/// </summary>
		public static ITypeTuple CreateFromDelphi(string type, IUserDefinedType userDefined=null,ConstantResolver constantResolver=null)
		{
			return ReverseArrayDimensions(CreateFromDelphiRecursive(type,userDefined,constantResolver));
		}
		private static ITypeTuple CreateFromDelphiRecursive(string type, IUserDefinedType userDefined, ConstantResolver constantResolver)
		{
			// Pascal keywords are case-insensitive: 'Array' and 'OF' are read as 'array' and 'of'
			var matched = CheckIfRangedArray.Match(Regex.Replace(type, @"\b(array|of)\b", m => m.Value.ToLowerInvariant(), RegexOptions.IgnoreCase).Replace(" ",""));
			if (matched.Success)
			{
				var dimRange = matched.Groups[@"dimRange"];
				var dimDyn = matched.Groups[@"dimDyn"];
				var baseType = matched.Groups[@"base"].Value;
				// For "array of array[0..9] of Integer", the inner call returns LongInt with
				// [0..9]. This level clears that list, adds its own dynamic level and re-appends
				// the inner one, giving [dynamic, 0..9].
				ITypeTuple inner = CreateFromDelphiRecursive(baseType, userDefined, constantResolver);
				var innerDimensions = inner.Mirrored.Dimensions.ToList();	// the outer level's dimensions come first, in reading order
				inner.Mirrored.Dimensions.Clear();
				// Only one regex branch matches per level, so at most one of these two calls has
				// captures; bounds may be identifiers, since the pattern accepts \w+, and
				// constantResolver is passed along.
				inner.Mirrored.FillDimensionsList(matched,dimRange.Captures,constantResolver);
				inner.Mirrored.FillDimensionsList(matched,dimDyn.Captures,constantResolver);
				inner.Mirrored.Dimensions.AddRange(innerDimensions);
				return TryGetArrayType(inner);
			}
			var tuple=IsPredefined(type);
			// An unknown name keeps its text as a new Pascal mirror with no .NET type; userDefined
			// is attached in both cases.
			return (tuple!=null?new TypeTuple(tuple.DotNet,tuple.Mirrored,userDefined):new TypeTuple(null,new GenTypeMirror(type),userDefined)).CopyIfNotNull();
		}

		public static ITypeTuple TryCSharpToDelphi(Type type, bool fullName = true, bool reduceEnums = true)
		{
			// With reduceEnums, an enum maps through its underlying type, so an enum over byte
			// becomes Byte. Types absent from the mapping are re-parsed by FullName or Name as
			// Delphi text.
			if (type.IsEnum)
			{
				if (reduceEnums)
					type = type.GetEnumUnderlyingType();
			}
			ITypeTuple result;
			if(!TryCSharpToDelphi(type,out result))
			{
				return CreateFromDelphi(fullName ? type.FullName : type.Name);
			}
			return result;
		}


		private GenTypeMirror(string id, bool primitive = false) : base(id, Language.Pascal, primitive)
		{}
		
		public static implicit operator GenTypeMirror(string id)
		{
			return new GenTypeMirror(id);
		}

		protected override IGenTypeMirror InternalClone()
		{
			return new GenTypeMirror(this.Identifier, this.IsPrimitive);
		}

		public override bool TryToDotNetType(out Type dotNetType)
		{
			// Only Identifier is re-parsed, so this mirror's dimensions do not affect the result.
			// "LongInt" gives int, while an unknown name yields false.
			var fromDelphi = CreateFromDelphi(Identifier);
			dotNetType = fromDelphi != null ? fromDelphi.DotNet : null;
			return dotNetType != null;
		}

		public override string ToString()
		{
			return this.ToDelphiDecl(false, true);
		}


		/// <summary>
		/// Translates C# name to that of Delphi's
		/// </summary>
		private static string DotNetToDelphiName(string name, out bool isIface, bool stripNamespace=false)
		{
			if (name.Length <= 2)
			{
				throw new ArgumentException("Name is too short!","name");
			}
			var indexOf = name.LastIndexOf('.');
			isIface = name[0] == 'I' && char.IsUpper(name[1]);
			if (indexOf > 0)
			{
				var nameSpace = stripNamespace?string.Empty:name.Substring(0,indexOf+1).Replace('.','_');
				var cls = DotNetToDelphiName(name.Substring(indexOf+1), out isIface, stripNamespace);
				return nameSpace+cls;
			}
			return string.Format("{0}{1}", isIface?string.Empty:"T", name);
		}
	}

	/// <summary>
	/// Provides extension entry points that render tuples and mirrors through the Pascal
	/// ToNativeDecl registration, with specific array bounds on by default.
	/// </summary>
	public static class GenTypeMirrorHelper
	{
		// the Pascal declaration is registered by GenTypeMirror's static constructor
		static GenTypeMirrorHelper() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GenTypeMirror).TypeHandle); }

		public static string ToDelphiDecl(this ITypeTuple @this, bool stripNamespace = false, bool specificArrayDimensions = true)
		{
			return @this.ToNativeDecl(Language.Pascal,stripNamespace,specificArrayDimensions);
		}
		public static string ToDelphiDecl(this IGenTypeMirror mirror, bool stripNamespace = false, bool specificArrayDimensions=true)
		{
			return mirror.ToNativeDecl(Language.Pascal,stripNamespace,specificArrayDimensions);
		}
	}
}
