/*
 * Models a named constant member that emits itself as a single declaration line. The constant is
 * always rendered as static readonly, which GenMemberModeHelpers turns into "const" for primitive
 * and string types.
 */
using System;
using System.Collections.Generic;

using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
  public class GenConst : BaseMultiLine, IGenConst
    {
    private const GenMemberMode StatReadonly = GenMemberMode.Static | GenMemberMode.Readonly;



    /// <summary>
    /// The false flag goes to BaseMultiLine unchanged; Type and Value are the only extra state.
    /// </summary>
    public GenConst(string id, ITypeTuple type,  object value) : base(id, false)
    {
      Type = type;
      Value = value;
    }

    #region Implementation of IGenConst

    public ITypeTuple Type { get; set; }
    public object Value { get; set; }
    #endregion

    #region Overrides of BaseMultiLine

    /// <summary>
    /// Nothing to copy, because InternalClone passes Identifier, Type and Value to the new
    /// instance.
    /// </summary>
    protected override void InternalCloneMembers(IGenMultiLine clone)
    {
      // stateless
    }

    protected override IGenMultiLine InternalClone()
    {
      return new GenConst(Identifier, Type, Value);
    }

    public override IEnumerable<IGenLine> Lines(Int32 indent)
    {
      // For GenTypeMirror.Int32 the modifier text is "const", while for a non-primitive such as
      // GenTypeMirror.Decimal it is the Static and Readonly keywords. The value text comes from
      // ToLiteral, and ";" is the line terminator.
      yield return new BaseLine(indent, StatReadonly.ToCSDecl(Type) + " " + Type.ToCSDecl() + " " + Identifier + " = " + Value.ToLiteral(),";" );
      yield break;
    }

    #endregion
  }
}
