/*
 * Contract for a deep-cloneable named user-defined type that holds one alias per language and
 * computes the set of units to import for a language.
 */
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public interface IUserDefinedType : IDeepCloneable<IUserDefinedType>
    {
        String Name { get; }
        /// <summary>
        /// Reads or sets the alias for one language, and Aliases enumerates every language and
        /// alias pair that is held.
        /// </summary>
        IAlias this[Language language] { get; set; }
        IEnumerable<KeyValuePair<Language, IAlias>> Aliases { get; }

        ISet<UnitDesciptor> UnitsToImport(Language language, FileResolver defaultResolver = null);
    }
}
