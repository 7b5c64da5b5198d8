/*
 * Emits a lock statement block with the locked expression in parentheses and an optional body.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.CSharp
{
  public sealed class GenLock : BaseBlock<IGenMultiLine>
  {
    public GenLock(string item, IGenMultiLine body)
      : base( "(" + item + ")", "{", "}" )
    {
      if (body != null)
      {
        Add( body );
      }
    }

    protected override IGenMultiLine InternalClone()
    {
      // The identifier was stored as "(" + item + ")", so the first and last characters are
      // removed to recover the item.
      return new GenLock( Identifier.Substring( 1, Identifier.Length - 2 ), null );
    }

    public override string Declarator
    {
      get {return "lock"; }
    }
  }
}
