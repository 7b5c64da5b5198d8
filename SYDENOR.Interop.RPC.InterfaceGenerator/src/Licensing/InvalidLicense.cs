/*
 * A license that ignores its argument and passes null info, false validity and null to the base.
 */
using SYDENOR.Code.Generator.Base;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing
{
    public sealed class InvalidLicense : LicenseBase
    {
        public InvalidLicense(LicenseInfoClass info)
            : base(null, false, null)
        {
        }
    }
}
