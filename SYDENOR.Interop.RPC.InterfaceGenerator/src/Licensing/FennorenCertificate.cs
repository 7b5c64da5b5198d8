/*
 * Searches the current user's personal certificate store by a fixed serial number and keeps only
 * matches whose public key is an RSACryptoServiceProvider. It returns the first such certificate,
 * or null when none is found.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing {
    public static class FennorenCertificate {
        private const string SerialNumber = "7D4BE3BA3F69E2A44AED8999BE230E47";
        public static X509Certificate2 LicenseSigningCertificate() {
            IEnumerable<X509Certificate2> productionLicenseKeys = CertificateManager.FindCertificate(StoreLocation.CurrentUser, X509FindType.FindBySerialNumber, SerialNumber, StoreName.My, false).Where(certificate => (certificate.PublicKey.Key is System.Security.Cryptography.RSACryptoServiceProvider));
            
            return productionLicenseKeys.FirstOrDefault();
        }
    }
}
