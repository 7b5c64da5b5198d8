/*
 * Lists the states the Delphi frontend parser tracks. These run from no match, through type,
 * record, inner record, enum and comment sections, to import, GUID and unit states. The file also
 * lists Delphi's const, var and out parameter modifiers.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.RegularExpressionHelper;
using SYDENOR.Code.Extension.BusinessHelper;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Frontend.Delphi
{
    internal enum ParserStateType
    {
        NotFound,
        InTypeSection,
        InRecordDeclaration,
        /// <summary>
        /// ImportFrom, ImportFile, ImportAssembly and ImportRecord are the only states marked
        /// Copyable.
        /// </summary>
        [Copyable]
        ImportFrom,
        [Copyable]
        ImportFile,
        [Copyable]
        ImportAssembly,
        InEnumDeclaration,
        [Copyable]
        ImportRecord,
        Guid,
        Unit,
        InCommentSection,
        InInnerRecordSection,
    }

    enum ParameterModifier
    {
        Const,
        Var,
        Out,
    }
}
