/*
 * Contract for a mirrored type description that can be declared in a target language and turned
 * into a type tuple. It reports whether the type is primitive, an array or nullable, lists its
 * array dimensions, and can record the alias name it came from.
 */
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.Infrastructure;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public interface IGenTypeMirror : IIdentifiable, INativeDeclarable, ICloneable, IEquatable<IGenTypeMirror>
    {
        Boolean IsPrimitive { get; }

        Boolean IsArrayType { get; }

        Boolean IsNullable { get; set; }

        /// <summary>
        /// Try-pattern: the return value says whether a matching .NET type was found and placed in
        /// dotNetType.
        /// </summary>
        Boolean TryToDotNetType(out Type dotNetType);

        Language DeclaredLanguage { get; }

        List<Dimension> Dimensions { get; }

        NameTypePair FromAlias { get; set; }

        ITypeTuple ToTypeTuple(IUserDefinedType userDefinedType = null);
    }
}
