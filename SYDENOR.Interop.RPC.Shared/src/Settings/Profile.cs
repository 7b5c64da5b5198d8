using System;

namespace SYDENOR.Interop.RPC.Shared.Settings
{
    /// <summary>One set of folders and names the generator works with; XML-serialisable</summary>
    public class Profile
    {
        /// <summary>
        /// Id is the key in IProgramSettings.Profiles; keep the public setters, as profiles are
        /// stored as XML.
        /// </summary>
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Author { get; set; }
        public string DefinitionPath { get; set; }
        public string GeneratePath { get; set; }
        public string CompanyName { get; set; }
        public bool IsActive { get; set; }
    }
}
