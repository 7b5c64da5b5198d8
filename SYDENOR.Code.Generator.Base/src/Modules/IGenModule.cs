/*
 * Contract for a generated module file with a directory, an extension, a file name, a list of
 * directives, a namespace, and a Write step.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.Modules
{
    public interface IGenModule : IGenMultiLine
    {
        string Directory { get; set; }

        string Extension { get; }

        string FileName { get; }

        IList<IGenDirective> ModuleDirectives { get; }

        IGenNamespace Namespace { get; set; }

        void Write();
    }
}
