using System.Collections.Generic;

namespace SYDENOR.Interop.RPC.Shared.Settings
{
    /// <summary>What <see cref="RoamableAppConfigAwareSettings" /> keeps in the roaming AppData folder</summary>
    public class StoredSettings
    {
        public StoredSettings()
        {
            // A new instance never has a null list.
            Profiles = new List<Profile>();
        }

        public bool LoadAtDesignTime { get; set; }
        public List<Profile> Profiles { get; set; }
    }
}
