/*
 * Drives code generation for one definition file: the file is parsed once, then every registered
 * language backend runs the generators over the parse result. Each backend first tries the
 * interface generator; a non-null interface module leads to calling stubs, a receiving component
 * and a package, otherwise the data-type transformations run as a chain in which each step
 * receives the previous step's module. The backend's GenerateDirectory and TypeResolver are set
 * before any generator runs, so generators can read them from the backend.
 */
using System;
using System.IO;
using System.Linq;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.Generators;
using SYDENOR.Interop.RPC.Shared;

#pragma warning disable 1591

namespace SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser
{
    internal static class Transform
    {
        /// <summary>
        /// Every generator implementation flagged as a data-type transformation, in enumeration
        /// order; this order is the order of the chain in ProcessLanguage.
        /// </summary>
        private static readonly IReadOnlyArray<IGenerator> ADTTransformations =
            IExtensibleEnumEx<GeneratorImplementation, IGenerator>.EnumerateImplementations()
                .Where(generator => generator.IsADTTransformation)
                .AsReadOnlyArray();


        public static void ParseAndProcess(DirectoryInfo generateDir, Licensing.LicenseBase license,
            FileInfo definitionFile)
        {
            definitionFile
                .ParseFile(license)
                .Process(generateDir);
        }

        private static IParser ParseFile(this FileInfo definitionFile, Licensing.LicenseBase license)
        {
            return Parser.ParseFile(definitionFile, license);
        }

        private static void Process(this IParser parser, DirectoryInfo generateDir)
        {
            foreach (var backend in IExtensibleEnumEx<Language, IBackend>.EnumerateImplementations())
            {
                backend.ProcessLanguage(parser, generateDir);
            }
        }

        private static IGenModule PerformTransformation(this IBackend @this, IParser parser, IGenerator transform,
            IGenModule inputModule, bool write)
        {
            // ReSharper disable once InconsistentLogPropertyNaming
            ProgramState.Logger.Log(@this, "{0} for {1}", transform.InitializedFrom, @this.InitializedFrom);

            // The input module is null for standalone generators and the previous chain result for
            // data-type transformations; a null result skips referencing and writing and is passed
            // on as is.
            var module = transform.Generate(@this, parser, inputModule);

            if (module != null)
            {
                // add referenced modules
                Reference.AddReferencedModules(@this, parser, module);

                // write module to disk
                if (write)
                    module.Write();
            }

            return module;
        }

        private static void ProcessLanguage(this IBackend @this, IParser parser, DirectoryInfo generateDirectory)
        {
            @this.GenerateDirectory = generateDirectory;
            @this.TypeResolver = parser;



            // Looks up a generator by enum value, throwing if none is registered, and runs it with
            // a null input module, which generators such as the receiving component require.
            Func<GeneratorImplementation, bool, IGenModule> generateTransform = (transformation, writeout) =>
            {
                IGenerator tranform;
                if (!IExtensibleEnumEx<GeneratorImplementation, IGenerator>.TryGetImplementation(transformation, out tranform))
                    throw new ArgumentException(
                        string.Format("Transformation {0} is not implemented!", transformation),
                        "transformation");

                return @this.PerformTransformation(parser, tranform, null, writeout);
            };


            // generate "interface module"
            var interfaceModule = generateTransform(GeneratorImplementation.Interface, false);


            if (interfaceModule != null)
            {
                // generate response module
                var calling = generateTransform(GeneratorImplementation.CallingStubs, true);
                var receiving = generateTransform(GeneratorImplementation.ReceivingComponent, true);

                // generate package file and writeout "interface module"
                var packageModules = Reference.GetUnitsToImport(@this, parser);
                // The interface module is built without writing, and is written only after the
                // package has been created from it and the two already written component modules.
                @this.CreatePackage(packageModules, interfaceModule, receiving, calling);
                interfaceModule.Write();
            }
            else
            {
                IGenModule module = null;

                // generate abstract data type modules
                for (var i = 0; i < ADTTransformations.Count; i++)
                {
                    // Only the last transformation writes: with three transformations, indices 0
                    // and 1 pass write false and index 2 passes true, so intermediate modules stay
                    // in memory.
                    module = @this.PerformTransformation(parser, ADTTransformations[i], module,
                        ADTTransformations.IsLastIndex(i));
                }
            }
        }
    }
}
