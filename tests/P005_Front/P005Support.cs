using System;
using System.Collections.Generic;
using System.IO;
using SYDENOR.Interop.RPC.InterfaceGenerator.Licensing;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.Shared.Logging;
using SYDENOR.Interop.RPC.Shared.Settings;

namespace SYDENOR.Tests.P005_Front
{
    /// <summary>Settings with one active profile, so tests do not touch the user's AppData folder.</summary>
    internal sealed class P005Settings : IProgramSettings
    {
        /// <summary>
        /// Keyed by profile Id. The constructor adds exactly one, so Add never meets a duplicate
        /// here.
        /// </summary>
        private readonly Dictionary<Guid, Profile> _profiles = new Dictionary<Guid, Profile>();

        public P005Settings(Profile active)
        {
            _profiles.Add(active.Id, active);
        }

        public IDictionary<Guid, Profile> Profiles { get { return _profiles; } }
        public bool LoadAtDesignTime { get; set; }
        /// <summary>
        /// Read, write and close do nothing, so no profile state reaches disk through these
        /// settings.
        /// </summary>
        public void ReadSettings() { }
        public void WriteSettings() { }
        public void Close() { }
    }

    internal static class P005Support
    {
        /// <summary>Makes a fresh definition folder (with a generate folder beside it) the active profile.</summary>
        public static DirectoryInfo UseNewProfile()
        {
            // A unique temp root per call keeps tests from seeing each other's definition and
            // licence files. Nothing here deletes it.
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "p005-" + Guid.NewGuid().ToString("N")));
            var definitions = root.CreateSubdirectory("Definitions");
            // Replaces static program state, so callers must run in the "ProgramState" collection.
            ProgramState.Logger = new ConsoleLogging { LoggingEnabled = false };
            ProgramState.Settings = new P005Settings(new Profile
            {
                Id = Guid.NewGuid(),
                Name = "Test",
                DefinitionPath = definitions.FullName,
                GeneratePath = Path.Combine(root.FullName, "Generated"),
                CompanyName = "ACME Test",
                IsActive = true
            });
            return definitions;
        }

        /// <summary>A licence object as the tests may make it: no key, no licence file.</summary>
        public static LicenseBase StandardLicense()
        {
            // Needs no key and no file: the licence counts as valid only because the record names
            // StandardLicense.
            var record = new LicenseInfoRecord { LicenseType = typeof(StandardLicense).AssemblyQualifiedName };
            return new StandardLicense(new LicenseInfoClass(record));
        }
    }
}
