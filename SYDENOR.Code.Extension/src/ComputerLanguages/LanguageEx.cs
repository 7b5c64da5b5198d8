/*
 * Maps each supported target language to facts a code generator needs: file extension, naming
 * style, array aliasing and JSON RTTI level. Delphi is the only Pascal-family language. Languages
 * with no mapping make the lookups throw ArgumentException.
 */
namespace SYDENOR.Code.Extension.ComputerLanguages
{
    public static class LanguageEx
    {
        /// <summary>
        /// Removes any leading '^' characters, then drops the T prefix from names like "TMyType",
        /// giving "MyType". Short names such as "TX" and names like "Table" stay unchanged.
        /// </summary>
        public static string DelphiToDotNetName( this string name )
        {
            //used for pointers:
            name = name.TrimStart('^');
            
            //type-name with format of: "TNamingUsingTheT" / "T" + UpperCharacter + ... - all other will just be returned ...
            if (name.Length > 2 && name[0] == 'T' && char.IsUpper(name[1]))
                return name.Substring(1);
            return name;
        }
        
        public static bool IsDotNetCompatible(this Language @this) { return @this == Language.CSharp; }
        
        public static bool IsDotNetNamingCompatible(this Language @this) { return @this.IsDotNetCompatible() || @this == Language.Java || @this == Language.JavaScript; }
        
        public static string GetDefaultExtension(this Language @this)
        {
            // Pascal-family languages are checked before the switch, which is why Delphi has no
            // case below.
            if (@this.IsPascalCompatible()) 
                return ".pas";
            
            switch ( @this )
            {
                case Language.CSharp: return ".cs";
                case Language.Java: return ".java";
                case Language.Mercury: return ".m";
                case Language.JavaScript: return ".js";
                // Any language not listed, and not Pascal-compatible, makes this throw instead of
                // falling back to an extension.
                default: throw new System.ArgumentException(string.Format("Language {0} is not handled!", @this), nameof(@this));
            }            
        }
        
        public static bool NeedsArrayAliasing( this Language @this ) { return @this.IsPascalCompatible(); }
        
        /// <summary>
        /// C# gets Full support and Delphi gets Class support. Every other language throws.
        /// </summary>
        public static JSONRttiSupportLevel GetJSONRttiSupportLevel( this Language @this )
        {
            if ( @this.IsDotNetCompatible() ) 
                return JSONRttiSupportLevel.Full;
            
            if ( @this == Language.Delphi ) 
                return JSONRttiSupportLevel.Class;
            
            throw new System.ArgumentException(string.Format("Language {0} is not handled!", @this), nameof(@this));
        }
        public static bool IsPascalCompatible( this Language @this ) { return @this == Language.Delphi; }

        public static bool IsPascalNamingCompatible( this Language @this ) { return @this.IsPascalCompatible(); }
    }
}
