/*
 * Finds certificates in a certificate store by one search criterion.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing
{
    public static class CertificateManager
    {
        public static IEnumerable<X509Certificate2> FindCertificate(StoreLocation location, X509FindType findType, object findValue, StoreName storeName, bool validOnly)
        {
            var store = new X509Store(storeName, location);
            try
            {
                store.Open(OpenFlags.ReadOnly);
                // ToList materialises the matches while the store is open, so callers can
                // enumerate them after the finally block closes it.
                return store.Certificates.Find(findType, findValue, validOnly).Cast<X509Certificate2>().ToList();
            }
            finally
            {
                store.Close();
            }
        }
    }
}
