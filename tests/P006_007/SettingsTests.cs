/*
 * Tests profile settings and logging against the real store in AppData. Profiles written by one
 * settings object must be read back by another with the same active profile, and the app config
 * supplies the profile when nothing is stored. Console logging must print and raise events, and
 * the main window must show one line per stored profile. The store file is saved at construction
 * and put back on dispose.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SYDENOR.Code.Extension.AssemblyHelper;
using SYDENOR.Interop.RPC.Shared.Logging;
using SYDENOR.Interop.RPC.Shared.Settings;
using SYDENOR.Interop.RPC.VisualInterfaceGenerator;
using Xunit;

namespace SYDENOR.Tests.P006_007
{
    /// <summary>Keeps the user's stored profiles as they were before each test</summary>
    [Collection("P006_007 registry and AppData")]
    public class SettingsTests : IDisposable
    {
        private static readonly string StoreFile = Path.Combine(AssemblyEx.AppDataProgramFolder,
            typeof (StoredSettings).FullName + ".global.xml");

        /// <summary>
        /// The snapshot is taken per test because xUnit builds a new instance for each; null means
        /// the file did not exist.
        /// </summary>
        private readonly byte[] _saved = File.Exists(StoreFile) ? File.ReadAllBytes(StoreFile) : null;

        public void Dispose()
        {
            // No file before the test means none after it, so a file the test created is removed.
            if (null == _saved)
                File.Delete(StoreFile);
            else
                File.WriteAllBytes(StoreFile, _saved);
        }

        private static Profile[] StoreTwoProfiles()
        {
            var settings = new RoamableAppConfigAwareSettings();
            // Cleared first so the store holds exactly these two profiles, whatever was there
            // before.
            settings.Profiles.Clear();
            var profiles = new[]
            {
                new Profile {Id = Guid.NewGuid(), Name = "Alpha", DefinitionPath = "/tmp/defs/alpha", Author = "Ann"},
                new Profile
                {
                    Id = Guid.NewGuid(), Name = "Beta", GeneratePath = "/tmp/gen", CompanyName = "ACME", IsActive = true
                }
            };
            foreach (Profile profile in profiles)
                settings.Profiles.Add(profile.Id, profile);
            settings.WriteSettings();
            return profiles;
        }

        [Fact]
        public void L3_SettingsWrittenAndReadBackGiveTheSameActiveProfile()
        {
            // Beta is the only profile marked active, so GetActive on a fresh read must return it.
            Profile beta = StoreTwoProfiles()[1];

            var read = new RoamableAppConfigAwareSettings();
            Profile active = read.GetActive();

            Assert.Equal(2, read.Profiles.Count);
            Assert.Equal(new object[] {beta.Id, beta.Name, beta.DefinitionPath, beta.GeneratePath, beta.CompanyName},
                new object[] {active.Id, active.Name, active.DefinitionPath, active.GeneratePath, active.CompanyName});
        }

        [Fact]
        public void WithoutStoredProfilesTheAppConfigProfileIsActive()
        {
            // With the store deleted, GetActive must fall back to the DefinitionPath and
            // ProfileName app settings.
            File.Delete(StoreFile);

            Profile active = new RoamableAppConfigAwareSettings().GetActive();

            Assert.Equal(ConfigurationManager.AppSettings["DefinitionPath"], active.DefinitionPath);
            Assert.Equal(ConfigurationManager.AppSettings["ProfileName"], active.Name);
        }

        [Fact]
        public void L3_ConsoleLoggingWritesAndRaisesEvents()
        {
            var logger = new ConsoleLogging();
            LoggingMessage message = null;
            ExceptionMessage error = null;
            logger.OnMessage += (sender, args) => message = args;
            logger.OnError += (sender, args) => error = args;
            // Both streams go to one writer, so the warning and the error are searched in one
            // text; the finally block restores them even if logging throws.
            TextWriter oldOut = Console.Out, oldError = Console.Error;
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetError(output);
            try
            {
                // Format arguments are applied: "{0} profiles" with 2 gives "2 profiles".
                logger.Log(this, EventLogEntryType.Warning, "{0} profiles", 2);
                logger.Log(this, new InvalidOperationException("boom"));
            }
            finally
            {
                Console.SetOut(oldOut);
                Console.SetError(oldError);
            }

            Assert.Equal("2 profiles", message.Message);
            Assert.Equal(EventLogEntryType.Warning, message.EntryType);
            Assert.Equal("boom", error.Exception.Message);
            Assert.Contains("2 profiles", output.ToString());
            Assert.Contains("boom", output.ToString());
        }

        /// <summary>Needs an X display (xvfb-run); WinForms types are reached by reflection, the test project does not reference WinForms</summary>
        [Fact]
        public void P5_MainWindowListsOneLinePerStoredProfile()
        {
            StoreTwoProfiles();

            Type mainForm = typeof (Program).Assembly.GetType("SYDENOR.Interop.RPC.VisualInterfaceGenerator.MainForm");
            using (var form = (IDisposable) Activator.CreateInstance(mainForm, new RoamableAppConfigAwareSettings()))
            {
                object list = mainForm.GetProperty("ProfileList").GetValue(form);
                var items = (IEnumerable) list.GetType().GetProperty("Items").GetValue(list);
                var lines = items.Cast<object>()
                    .Select(item => (string) list.GetType().GetMethod("GetItemText").Invoke(list, new[] {item}));

                // Each line is the name padded to 27 characters, then " in ", then the last folder
                // of the definition path with its parent in brackets, so /tmp/defs/alpha gives
                // "alpha (/tmp/defs)". Beta has no definition path and shows "-invalid path -".
                // Lines are sorted so display order does not matter.
                Assert.Equal(new[] {"Alpha".PadRight(27) + " in alpha (/tmp/defs)", "Beta".PadRight(27) + " in -invalid path -"},
                    lines.OrderBy(line => line));
            }
        }
    }
}
