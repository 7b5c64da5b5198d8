/*
 * Round-trips a settings object through XmlSettings into a file in the program's application data
 * folder. It also checks that a missing or malformed file yields a new object with its defaults.
 * Each test uses a fresh GUID as the settings name, and FileOf rebuilds the path XmlSettings is
 * expected to use so the test can check for the file and delete it.
 */
using System;
using System.IO;
using SYDENOR.Code.Extension.AssemblyHelper;
using SYDENOR.Code.Extension.BusinessHelper;
using Xunit;

namespace SYDENOR.Tests.P001_Http
{
    // Works in the real program folder, but only on files named by a fresh guid, removed afterwards.
    public class XmlSettingsTests
    {
        public class Sample
        {
            public string Name { get; set; } = "default";
            public int Count { get; set; }
        }

        /// <summary>
        /// The file is named after the settings type's full name, then the given name, then ".xml".
        /// </summary>
        private static string FileOf(string name) { return Path.Combine(AssemblyEx.AppDataProgramFolder, typeof(Sample).FullName + "." + name + ".xml"); }

        [Fact]
        public void WritesAndReadsSettingsInTheProgramsAppDataFolder()
        {
            string name = Guid.NewGuid().ToString("N");
            try
            {
                // The non-ASCII name checks that such text survives the round trip.
                XmlSettings.WriteToAppData(new Sample { Name = "Grüße", Count = 7 }, name);

                Assert.StartsWith(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AssemblyEx.AppDataProgramFolder);
                Assert.True(File.Exists(FileOf(name)));
                Sample read = XmlSettings.ReadFromAppData<Sample>(name);
                Assert.Equal("Grüße", read.Name);
                Assert.Equal(7, read.Count);
            }
            finally { File.Delete(FileOf(name)); }
        }

        [Theory]
        [InlineData(null)]                      // no file yet
        [InlineData("<Sample><Count>x")]        // broken file
        public void UnreadableSettingsGiveDefaults(string content)
        {
            string name = Guid.NewGuid().ToString("N");
            try
            {
                // With null content no file is written, which covers settings that were never
                // saved.
                if (content != null)
                    File.WriteAllText(FileOf(name), content);
                Sample read = XmlSettings.ReadFromAppData<Sample>(name);
                Assert.Equal("default", read.Name);
                // Both cases return a Sample holding its initializer default and zero, with no
                // exception.
                Assert.Equal(0, read.Count);
            }
            finally { File.Delete(FileOf(name)); }
        }
    }
}
