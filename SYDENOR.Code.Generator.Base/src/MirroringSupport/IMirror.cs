/*
 * Contract for a mirrored user-defined type that holds a list of members and writes its own
 * declaration to a text writer.
 */
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ObjectHelper;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public interface IMirror<TMember> : IUserDefinedType
    {
        #region Properties (mirrored)

        IList<TMember> Members { get; }

        String TypePrefix { get; }

        #endregion

        /// <summary>
        /// Depth defaults to 1 when the caller leaves it out.
        /// </summary>
        void WriteDeclaration(TextWriter writer, Int32 depth = 1);
    }
}
