/*
 * Emits a public delegate declaration as a method signature with no body.
 */
using System;

using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;

///<summary>Handling of C# methods</summary>
namespace SYDENOR.Code.Generator.CSharp
{
  /// <summary>
  /// C# Delegate declaration
  /// </summary>
  public class GenDelegateDecl : GenMethod
  {
    public GenDelegateDecl(string name, ITypeTuple returnType,  params IParameterTuple[] parameters)
      : base(name, returnType, GenMemberMode.Delegate | GenMemberMode.Public, parameters)
    {
      // Set so the signature is handled like an interface method.
      InterfaceMethod = true;
    }

    protected override IGenMultiLine InternalClone()
    {
      // The parameter sequence is copied into a new array, and null stays null.
      return new GenDelegateDecl(Identifier, ReturnType, Parameters == null ? null : System.Linq.Enumerable.ToArray(Parameters));
    }

    protected override IGenLine BlockEnd(Int32 indent)
    {
      // Ends with an empty newline instead of a closing brace, since a delegate declaration has no
      // block.
      return BaseLine.EmptyNewline;
    }
  }

}
