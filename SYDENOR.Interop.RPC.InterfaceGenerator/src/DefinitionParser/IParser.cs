/*
 * Exposes what was read from one definition file. This covers the interface and sender GUIDs, a
 * license, and the enums, records, classes, constants, aliases, user-defined types and ADT mirrors
 * it declares. It also holds a table that pairs string keys with lists of method declarations. As
 * an ITypeResolver, it also resolves type names, the role Declaration.AddParameter relies on when
 * typing parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Records;
using SYDENOR.Interop.RPC.InterfaceGenerator.Licensing;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Classes;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser
{
    public interface IParser : ITypeResolver
    {
        Guid IfaceGuid { get; }

        Guid SenderGuid { get; }

        LicenseBase License { get; } 

        IEnumerable<IEnumMirror> Enums { get; }

        IEnumerable<IRecordMirror> Records { get; }

        IEnumerable<IClassMirror> Classes { get; }

        IEnumerable<Tuple<String, object>> Constants { get; }

        IEnumerable<Tuple<String, String>> Aliases { get; }

        IEnumerable<IUserDefinedType> UserDefinedTypes { get; }

        IEnumerable<IADTMirror> ADTMirrors { get; }

        IEnumerable<KeyValuePair<string, IList<IDeclaration>>> IfaceMethodTable { get; }

        Boolean IsParsedSucessfully { get; }

        /// <summary>
        /// Holds further IParser instances keyed by string, each exposing this same interface.
        /// </summary>
        IReadOnlyDictionary<string, IParser> ReferencedParsers { get; }

        FileInfo InputFile { get; }

        IFullyQualifiedName Name { get; }
    }
}
