/*
 * Multi-line import section that holds a list of imports, with new ones added through Add.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.Modules
{
    public interface IGenImportList : IGenMultiLine
    {
        void Add(IGenImport import);

        IList<IGenImport> Imports { get; }
    }
}
