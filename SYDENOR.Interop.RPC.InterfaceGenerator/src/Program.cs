/*
 * Console entry point of the interface generator. Main sets UTF-8 output, a console logger and
 * settings. Run then reads the active profile's definition and generate paths and requires a valid
 * license. It runs every frontend converter, and each conversion is written as a .g.yml file
 * beside the definitions. Finally it passes each YAML file the parser finds to the backend
 * transform, which writes into the generate directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.BusinessHelper;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Generator.Base;
using SYDENOR.Data.Yaml;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.InterfaceGenerator.Frontend;
using SYDENOR.Interop.RPC.InterfaceGenerator.Licensing;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.Shared.Settings;

namespace SYDENOR.Interop.RPC.InterfaceGenerator
{
    public static class Program
    {
        /// <summary>
        /// Matches names ending in .yml or .yaml, case-sensitively. It is compiled once because it
        /// is tested against every file.
        /// </summary>
        public static readonly Regex YamlExtensionPattern = new Regex(@"\.ya?ml$", RegexOptions.Compiled);

        private static void Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            // Run reads ProgramState.Settings, so the settings must be set before it is called.
            ProgramState.Logger = new Shared.Logging.ConsoleLogging();
            ProgramState.Settings = new Shared.Settings.RoamableAppConfigAwareSettings();
            Run();
        }

        public static void Run()
        {
            YamlEx.YamlCache = new MemoryYamlCache();
            var activeProfile = ProgramState.Settings.GetActive();
            var definitionDirectory = new DirectoryInfo(activeProfile.DefinitionPath);
            var genDir = new DirectoryInfo(activeProfile.GeneratePath);
            var licenseManagerValidator = new Licensing.LicenseManagerValidator(definitionDirectory);
            var license = licenseManagerValidator.GetLicense();
            // A missing or invalid license stops the run before any file is converted or
            // generated.
            if (license == null || !license.IsValid)
            {
                throw new LicenseException(typeof(Program), null, "You are using an invalid license for the project," +
                                                                  "\nplease visit http://www.vendor.example/buy.html to obtain a valid license");
            }
            RunFrontEnd(definitionDirectory);
            RunBackend(license, definitionDirectory, genDir);
        }

        internal static void RunFrontEnd([NotNull] DirectoryInfo definitionDirectory)
        {
            ConvertAction convertAction = (pFile, pBuffer) =>
            {
                // Output goes directly into the definition directory, so a file name "Foo" gives
                // Foo.g.yml. FileInfo.Create overwrites an existing file.
                var outFile = new FileInfo(Path.Combine(definitionDirectory.FullName, pFile + ".g.yml"));
                using (var streamWriter = new StreamWriter(outFile.Create(), Encoding.UTF8)) streamWriter.WriteLine(pBuffer);
            };

            var allFiles = DefinitionFiles(definitionDirectory);
            // Each registered converter implementation receives the same full file map and the
            // same write action.
            foreach (var converter in IExtensibleEnumEx<Language, IConverter>.EnumerateImplementations())
            {
                converter.ConvertFiles(definitionDirectory, allFiles, convertAction);
            }
        }

        [NotNull]
        public static IDictionary<string, IList<FileInfo>> DefinitionFiles(DirectoryInfo definitionDirectory)
        {
            // Maps each identifier to every file that shares it. Lists start with a capacity of 3.
            var allFiles = new Dictionary<string, IList<FileInfo>>();
            Action<KeyValuePair<string,FileInfo>> addFile = pPair =>
            {
                IList<FileInfo> value;
                if (!allFiles.TryGetValue(pPair.Key, out value))
                {
                    allFiles.Add(pPair.Key, value = new List<FileInfo>(3));
                }
                value.Add(pPair.Value);
            };

            // .def files are searched in all subdirectories, but YAML files only at the top level.
            // Both are keyed by GetIdentifier and added in that order, so a .def and a .yml with
            // the same identifier share one list, with the .def first.
            var defFiles = from defFile in definitionDirectory.EnumerateFiles("*.def", SearchOption.AllDirectories)
                select new KeyValuePair<string, FileInfo>(defFile.GetIdentifier(), defFile);

            var yamlFiles = from file in definitionDirectory.EnumerateFiles()
                where YamlExtensionPattern.IsMatch(file.Name)
                select new KeyValuePair<string, FileInfo>(file.GetIdentifier(), file);

            defFiles.ForEach(addFile);
            yamlFiles.ForEach(addFile);

            return allFiles;
        }

        private static void RunBackend(LicenseBase license, DirectoryInfo defDir, DirectoryInfo genDir)
        {
            // One set is shared across the whole parser enumeration for this run.
            var visitedFiles = new HashSet<string>();
            foreach (var file in Parser.YamlFiles(defDir, visitedFiles))
            {
                Transform.ParseAndProcess(genDir, license, file);
            }
        }

        private const string YamlExtension = @"ya?ml";
    }
}
