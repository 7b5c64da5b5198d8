/*
 * Native declaration contract for target languages, plus a delegate with the same options that
 * also receives the mirror.
 */
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.Infrastructure;
using System;
using System.Diagnostics.CodeAnalysis;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    /// <summary>
    /// Takes the same optional flags and alias as ToNativeDecl, with the mirror passed in as the
    /// first argument.
    /// </summary>
    public delegate String ValueOfLanguage(IGenTypeMirror mirror, Language language, Boolean stripNamespace = false, 
        Boolean specificArrayDimensions = false, IAlias typeNameAlias = null);

    public interface INativeDeclarable
    {
        String ToNativeDecl(Language language, Boolean stripNamespace = false, Boolean specificArrayDimensions = false,
            IAlias typeNameAlias = null);
    }
}
