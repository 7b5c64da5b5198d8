/*
 * A license whose validity comes from ValidateStatic checking the given info against the
 * StandardLicense type.
 */
using SYDENOR.Code.Generator.Base;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing
{
    public sealed class StandardLicense : LicenseBase
    {
        public StandardLicense(LicenseInfoClass info)
            : base(info, ValidateStatic(info, typeof (StandardLicense)))
        {
        }
    }
}
