/*
 * Makes a type name usable inside a Delphi method name; for arrays, spaces are removed and
 * brackets and ranges become words, so "array[0..9] of Integer" becomes "ArrayFrom0To9ofInteger",
 * while other types pass unchanged.
 */
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Delphi
{
  public static class TypeTupleEx
  {
    public static string DelphiMethodCompatibleName(this ITypeTuple @this, bool stripNamespace = false)
    {
      var result = @this.ToDelphiDecl(stripNamespace);
      if (@this.Mirrored.IsArrayType)
      {
        result = result
          .Replace(" ", "")
          .Replace("array", "Array")
          .Replace("[", "From")
          .Replace("..", "To")
          .Replace("]", "");
      }

      return result;
    }
  }
}
