/*
 * Declares a converter tied to a Language. It processes definition files grouped under string keys
 * within a directory and passes its output to a ConvertAction, which receives a name and a
 * StringBuilder. Neither the file map nor the action may be null.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.BusinessHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.EnumHelper;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Frontend
{
    delegate void ConvertAction(string name, StringBuilder content);

    internal interface IConverter : IExtensibleEnum<Language>
    {
        void ConvertFiles(
                VariantDirectory<Language> definitionDirectory, [NotNull] IDictionary<string, IList<FileInfo>> definitionFiles, 
                [NotNull]ConvertAction convertAction);
    }
}
