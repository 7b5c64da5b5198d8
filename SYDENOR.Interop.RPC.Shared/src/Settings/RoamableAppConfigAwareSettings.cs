/*
 * Program settings kept as an XML file in roaming AppData. The constructor reads the file and
 * indexes the profiles by Id; Close writes them back. When the file yields no profiles, one active
 * profile is built from the app.config appSettings with a fresh guid. Profiles is therefore never
 * empty right after ReadSettings, but that fallback profile is stored only once WriteSettings
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using SYDENOR.Code.Extension.BusinessHelper;

namespace SYDENOR.Interop.RPC.Shared.Settings
{
    /// <summary>
    ///     Profiles kept in the user's roaming AppData folder; when none is stored, a default profile is taken from the
    ///     appSettings of the program's app.config (keys: ProfileName, Author, DefinitionPath, GeneratePath, CompanyName)
    /// </summary>
    public class RoamableAppConfigAwareSettings : IProgramSettings
    {
        private readonly Dictionary<Guid, Profile> _profiles = new Dictionary<Guid, Profile>();

        public RoamableAppConfigAwareSettings()
        {
            ReadSettings();
        }

        public IDictionary<Guid, Profile> Profiles
        {
            get { return _profiles; }
        }

        public bool LoadAtDesignTime { get; set; }

        public void ReadSettings()
        {
            var stored = XmlSettings.ReadFromAppData<StoredSettings>();
            LoadAtDesignTime = stored.LoadAtDesignTime;
            // Cleared first so a repeated ReadSettings replaces the profiles instead of merging
            // them; stored profiles with the same Id collapse to the last one read.
            _profiles.Clear();
            foreach (Profile profile in stored.Profiles)
                _profiles[profile.Id] = profile;

            if (0 == _profiles.Count)
            {
                var appSettings = ConfigurationManager.AppSettings;
                // A missing appSettings key leaves its field null, since the AppSettings indexer
                // returns null.
                var profile = new Profile
                {
                    Id = Guid.NewGuid(),
                    Name = appSettings["ProfileName"],
                    Author = appSettings["Author"],
                    DefinitionPath = appSettings["DefinitionPath"],
                    GeneratePath = appSettings["GeneratePath"],
                    CompanyName = appSettings["CompanyName"],
                    IsActive = true
                };
                _profiles.Add(profile.Id, profile);
            }
        }

        public void WriteSettings()
        {
            XmlSettings.WriteToAppData(new StoredSettings
            {
                LoadAtDesignTime = LoadAtDesignTime,
                Profiles = _profiles.Values.ToList()
            });
        }

        public void Close()
        {
            WriteSettings();
        }
    }
}
