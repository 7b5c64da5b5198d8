/*
 * Base for frontend converters: each subclass records the Language it was created for and
 * implements file conversion and cachability. The static GetCurrentLanguage helpers derive a
 * Language from the last segment of a type's namespace, so a converter's namespace must end in the
 * name of a Language member or an ArgumentException follows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.BusinessHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.EnumHelper;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Frontend
{
    internal abstract class ConverterBase : IConverter
    {
        readonly Language _language;

        public abstract void ConvertFiles([NotNull] VariantDirectory<Language> definitionDirectory,
            [NotNull] IDictionary<string, IList<FileInfo>> definitionFiles, [NotNull] ConvertAction convertAction);

        public abstract bool IsCachable { get; }

        protected ConverterBase(Language language)
        {
            _language = language;
        }

        public Language InitializedFrom
        {
            get
            {
                return _language;
            }
        }

        public static Language GetCurrentLanguage<TType>()
        {
            return GetCurrentLanguage(typeof(TType));
        }

        public static Language GetCurrentLanguage(Type type)
        {
            var nameSpace = type.Namespace;
            // Types at global scope have a null namespace and so cannot name a language.
            if (nameSpace == null)
            {
                throw new ArgumentException(string.Format("{0} has no namespace!", type), "type");
            }
            // For namespace A.B.Z the segment "Z" is parsed; this Enum.TryParse overload is
            // case-sensitive and also accepts numeric strings.
            var lastNamespace = nameSpace.Split('.').Last();
            Language result;
            if (!Enum.TryParse(lastNamespace, out result))
            {
                throw new ArgumentException(string.Format("{0} is not a recognized converter of: {1}", type, lastNamespace), "type");
            }
            return result;
        }
    }
}
