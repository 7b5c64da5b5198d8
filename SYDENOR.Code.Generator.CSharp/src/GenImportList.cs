/*
 * Keeps imports in the order given and passes each through unchanged. Cloning rebuilds the list
 * from a fresh array of the current imports.
 */
using System;
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Code.Generator.CSharp
{
  class GenImportList : BaseImportList
  {
    public GenImportList( params IGenImport[] imports ) : base( imports )
    {
    }

    #region Overrides of BaseImportList

    protected override IGenImport ProcessImport( System.Collections.Generic.IList<IGenImport> imports, Int32 i,
                                                 Int32 count )
    {
      // No rewriting or filtering: entry i is returned as is, whatever count is.
      return imports[i];
    }

    #endregion

    protected override SYDENOR.Code.Generator.Base.GenerateSupport.IGenMultiLine InternalClone()
    {
      return new GenImportList( System.Linq.Enumerable.ToArray( Imports ) );
    }

    /// <summary>
    /// Empty, because InternalClone already passes all imports to the new list.
    /// </summary>
    protected override void InternalCloneMembers( SYDENOR.Code.Generator.Base.GenerateSupport.IGenMultiLine clone )
    {
    }
  }
}
