using System.Linq;

namespace SYDENOR.Interop.RPC.Shared.Settings
{
    public static class ProgramSettingsEx
    {
        /// <summary>The active profile; throws when no profile is active</summary>
        public static Profile GetActive(this IProgramSettings @this)
        {
            // First throws InvalidOperationException when no profile is active. When several are
            // active, the dictionary's enumeration order decides.
            return @this.Profiles.Values.First(profile => profile.IsActive);
        }
    }
}
