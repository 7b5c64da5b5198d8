using System;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
  /// <summary>
  /// C# front ends over ToNativeDecl. Unlike the Pascal helpers, both overloads default
  /// specificArrayDimensions to false, so arrays print without explicit ranges unless a caller asks
  /// for them.
  /// </summary>
  public static class IGenTypeMirrorEx
  {
    // the C# declaration is registered by GenTypeMirror's static constructor
    static IGenTypeMirrorEx() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GenTypeMirror).TypeHandle); }

    /// <summary>
    /// To the CS decl.
    /// </summary>
    /// <param name="this">The this.</param>
    /// <param name="stripNamespace">if set to <c>true</c>, the namespace is stripped.</param>
    /// <param name="specificArrayDimensions">if set to <c>true</c> explicit ranges from start to end are used.</param>
    /// <returns></returns>
    public static String ToCSDecl(this ITypeTuple @this, bool stripNamespace=false, bool specificArrayDimensions =false)
    {
      var result = @this.ToNativeDecl( Language.CS, stripNamespace, specificArrayDimensions);

      return result;
    }

    /// <summary>
    /// To the CS decl.
    /// </summary>
    /// <param name="this">The this.</param>
    /// <param name="stripNamespace">if set to <c>true</c>, the namespace is stripped.</param>
    /// <param name="specificArrayDimensions">if set to <c>true</c> explicit ranges from start to end are used.</param>
    /// <returns></returns>
    public static String ToCSDecl(this IGenTypeMirror @this, bool stripNamespace = false, bool specificArrayDimensions = false)
    {
      var result = @this.ToNativeDecl(Language.CS, stripNamespace, specificArrayDimensions);

      return result;
    }
  }
}
