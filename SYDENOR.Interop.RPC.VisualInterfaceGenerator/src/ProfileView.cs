namespace SYDENOR.Interop.RPC.VisualInterfaceGenerator
{
    using System.Collections.Generic;
    using System.IO;

    using SYDENOR.Interop.RPC.Shared.Settings;

    /// <summary>
    /// Class for visual representation of a user profile.
    /// </summary>
    internal class ProfileView
    {
        /// <summary>
        /// Reference to all profiles.
        /// </summary>
        private readonly IDictionary<System.Guid, Profile> _profiles;

        /// <summary>
        /// Profile id of this <see cref="ProfileView"/>.
        /// </summary>
        private readonly System.Guid _profile;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfileView"/> class.
        /// </summary>
        /// <param name="profiles">Reference to all profiles.</param>
        /// <param name="profile">Profile id of this view.</param>
        public ProfileView(IDictionary<System.Guid, Profile> profiles, System.Guid profile)
        {
            // The dictionary reference is stored rather than copied, so every property reads the
            // current entry for this id on each access.
            this._profiles = profiles;
            this._profile = profile;
        }

        /// <summary>
        /// Returns "this.ProjectName in FileName (Directory)", or if invalid,
        /// uses "-invalid project-" (if <see cref="ProfileView.ProjectName"/> is null),
        /// uses "-invalid path -" (if <see cref="ProfileView.DefinitionPath"/> is null).
        /// </summary>
        /// <returns>Description of this <see cref="ProfileView"/>.</returns>
        public override string ToString()
        {
            // Read once so the null check and the formatting use the same value with a single
            // dictionary lookup.
            var path = this.DefinitionPath;
            var name = this.ProjectName ?? "-invalid project-";
            var exPath = path != null ?
                                  string.Format("{0} ({1})", Path.GetFileName(path), Path.GetDirectoryName(path)) :
                                  "-invalid path -";

            // PadRight(27) lines up " in" for names up to 27 characters. Longer names are not
            // truncated. "Core" with "C:\defs\a.xml" gives "Core", 23 spaces, then " in a.xml
            // (C:\defs)".
            return name.PadRight(27) + " in " + exPath;
        }

        /// <summary>
        /// Gets the author from associated <see cref="Profile"/>.
        /// </summary>
        public string Author
        {
            get
            {
                // The indexer throws if the id is no longer a key, so every property except Id
                // needs the profile to still be in the dictionary.
                return this._profiles[this._profile].Author;
            }
        }

        /// <summary>
        /// Gets the name from associated <see cref="Profile"/>.
        /// </summary>
        public string ProjectName
        {
            get
            {
                return this._profiles[this._profile].Name;
            }
        }

        /// <summary>
        /// Gets the id from associated <see cref="Profile"/>.
        /// </summary>
        public System.Guid Id
        {
            get
            {
                // Id never touches the dictionary, so it still works after the profile is removed.
                return this._profile;
            }
        }

        /// <summary>
        /// Gets the definition path from associated <see cref="Profile"/>.
        /// </summary>
        public string DefinitionPath
        {
            get
            {
                return this._profiles[this._profile].DefinitionPath;
            }
        }

        /// <summary>
        /// Gets the generate path from associated <see cref="Profile"/>.
        /// </summary>
        public string GeneratePath
        {
            get
            {
                return this._profiles[this._profile].GeneratePath;
            }
        }

        /// <summary>
        /// Gets the company name from associated <see cref="Profile"/>.
        /// </summary>
        public string CompanyName
        {
            get
            {
                return this._profiles[this._profile].CompanyName;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the associated <see cref="Profile"/> is active.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return this._profiles[this._profile].IsActive;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the associated <see cref="Profile"/> is valid.
        /// A valid profile has a definition path set and a non-empty id.
        /// </summary>
        public bool IsValid
        {
            get
            {
                // DefinitionPath is read first, so a removed id throws here instead of returning
                // false.
                return this.DefinitionPath != null && this.Id != System.Guid.Empty;
            }
        }
    }
}
