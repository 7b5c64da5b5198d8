/*
 * Turns member and parameter pass modes into C# modifier keywords. Each set flag becomes its
 * stable name in lowercase. Static plus Readonly on a primitive or string type collapses to
 * "const".
 */
using System;
using System.Linq;

using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;

///<summary>Handling of CS method/member modes</summary>
namespace SYDENOR.Code.Generator.CSharp
{  public static class GenMemberModeHelpers
  {
    public static String ToCSDecl( this GenMemberMode modes, ITypeTuple type = null )
    {
      // HasFlag requires both bits, so Static alone or Readonly alone never yields const.
      if (modes.HasFlag(GenMemberMode.Static | GenMemberMode.Readonly) && null != type && null != type.Mirrored)
      {
        // The remaining flags are rendered without a type and placed in front. Example: Public |
        // Static | Readonly on GenTypeMirror.Int32 gives Public's keyword, a space only if that
        // keyword is non-empty, then "const".
        if (type.Mirrored.IsPrimitive || type.Equals(GenTypeMirror.String))
          return (modes & ~(GenMemberMode.Static | GenMemberMode.Readonly)).ToCSDecl().AddSpaceIfNotEmpty() + "const";
      }

      // Default is skipped, and keywords follow the order in which GetDistinctEnumMembers returns
      // the flags.
      var distinctMemberModes = from mode in EnumEx.GetDistinctEnumMembers<GenMemberMode>() where mode != GenMemberMode.Default where modes.HasFlag(mode) select mode;

      // ReSharper disable once PossibleMultipleEnumeration
      var modeKeywords = string.Join( " ", distinctMemberModes.Select(mode => mode.ToStableName().ToLowerInvariant()) );

      return modeKeywords;
    }

    /// <summary>
    /// Methods the parameter pass mode to CS decl.
    /// </summary>
    /// <param name="mode">The mode.</param>
    /// <returns></returns>
    // ReSharper disable once InconsistentNaming
    public static String ToCSDecl(this GenPassMode mode)
    { 
      // None produces no keyword; any other mode yields its lowercase stable name.
      return mode == GenPassMode.None ? "" : mode.ToStableName().ToLowerInvariant();
    }
  }
}
