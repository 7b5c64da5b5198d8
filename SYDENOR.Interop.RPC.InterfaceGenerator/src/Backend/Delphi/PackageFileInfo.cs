/*
 * Holds a package's target directory, name and source-file extension as an immutable tuple, and
 * builds file paths from them.
 */
using System;
using System.IO;
using JetBrains.Annotations;
using SYDENOR.Code.Generator.Base;
using SYDENOR.Code.Generator.Delphi;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend.Delphi
{
    internal class PackageFileInfo : Tuple<string, string, string>
    {
        public PackageFileInfo([NotNull] string targetDir, [NotNull] string packageName, string sourceExtension)
            : base(targetDir, packageName, sourceExtension)
        {
        }

        public string TargetDirectory
        {
            get
            {
                return Item1;
            }
        }

        public string Name
        {
            get
            {
                return Item2;
            }
        }

        public string SourceExtension
        {
            get
            {
                return Item3;
            }
        }

        /// <summary>
        /// The extension is passed in, so one package can name several files: directory "out", name
        /// "Pkg" and extension ".ext" give out/Pkg.ext with the platform's separator.
        /// </summary>
        public string PackageFilePath([NotNull] string extension)
        {
            return Path.Combine(TargetDirectory, Name + extension);
        }

        /// <summary>
        /// Here the name varies and the stored extension is appended by plain concatenation, so
        /// that extension must carry its own dot.
        /// </summary>
        public string SourceFilePath([NotNull] string name)
        {
            return Path.Combine(TargetDirectory, name + SourceExtension);
        }
    }
}
