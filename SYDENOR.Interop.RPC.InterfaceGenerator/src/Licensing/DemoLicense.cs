/*
 * A license type that is valid only when its info names DemoLicense as the license type, and that
 * is limited to two fixed projects.
 */
namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing {
  using System;

  public sealed class DemoLicense : LicenseBase {
    public DemoLicense(LicenseInfoClass info)
      : base(info,
        ValidateStatic(info, typeof(DemoLicense)),
        new[]
          {
            new Guid("369193A4-9659-41BE-ACD5-CEF4A8FE176B"),
            new Guid("F3BB89AE-F2D0-494C-87CF-3F7822544FA9"),
          }) {
    }
  }
}
