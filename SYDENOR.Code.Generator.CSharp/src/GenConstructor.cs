/*
 * Constructor declarations built on GenSimpleMethod with no return type. The forwarding variant
 * additionally supplies a chaining text that starts with "base" and is built from the
 * constructor's own parameters.
 */
using System;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;

namespace SYDENOR.Code.Generator.CSharp
{
  public class GenSimpleConstructor : GenSimpleMethod
  {
    /// <summary>
    /// The null return type passed to GenSimpleMethod is what marks this as a constructor rather
    /// than a method.
    /// </summary>
    public GenSimpleConstructor(
      [NotNull, Identifier]
      String name,
      GenMemberMode mode,  [NotNull]
      IGenMultiLine body, // Method body at least a semi colon
      params IParameterTuple[] parameters  // optional parameters
      )
      : base( name, null, mode, body, parameters )
    {
    }
  }

  public class GenForwardingConstructor : GenSimpleConstructor
  {
    public GenForwardingConstructor(
      [NotNull, Identifier]
      String name,
      GenMemberMode mode,  [NotNull]
      IGenMultiLine body, // Method body at least a semi colon
      params IParameterTuple[] parameters  // optional parameters
      )
      : base( name, mode, body, parameters )
    {
    }

    protected override String ConstraintDeclaration
    {
      // The parameter text after "base" comes from ConvertParameters over the parameters given to
      // this constructor, so the forwarded call mirrors the declared parameter list.
      get { return "base" + ConvertParameters(); }
    }
  }

}
