namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing {
    public sealed class TrialLicense : LicenseBase {
        /// <summary>
        /// License whose validity comes from the base class's static check, run against
        /// TrialLicense.
        /// </summary>
        public TrialLicense(LicenseInfoClass info) : base(info, ValidateStatic(info, typeof(TrialLicense)), null) { }
    }
}
