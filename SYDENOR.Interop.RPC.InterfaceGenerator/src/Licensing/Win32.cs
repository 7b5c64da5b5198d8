/*
 * Declares P/Invoke entry points in crypt32.dll for making a self-signed certificate.
 * CertStrToName encodes an X.500 name string, and a CERT_NAME_BLOB describes the encoded bytes for
 * CertCreateSelfSignCertificate. CertFreeCertificateContext releases the certificate context that
 * call returns.
 */
using System;
using System.Runtime.InteropServices;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing
{
    [StructLayout(LayoutKind.Sequential)]
    public struct CERT_NAME_BLOB
    {
        public Int32 cbData;
        public IntPtr pbData;
    }

    /// <summary>
    /// Sequential layout keeps the field order of the native structure, and the two names are
    /// marshalled as UTF-16 strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CRYPT_KEY_PROV_INFO
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public String pwszContainerName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String pwszProvName;

        public UInt32 dwProvType;
        public UInt32 dwFlags;
        public UInt32 cProvParam;
        public IntPtr rgProvParam;
        public UInt32 dwKeySpec;
    }

    public static class Win32
    {
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern IntPtr CertCreateSelfSignCertificate(IntPtr hProv, ref CERT_NAME_BLOB pSubjectIssuerBlob,
            UInt32 dwFlagsm, ref CRYPT_KEY_PROV_INFO pKeyProvInfo,
            IntPtr pSignatureAlgorithm, IntPtr pStartTime, IntPtr pEndTime,
            IntPtr other);

        /// <summary>
        /// When pbEncoded is null, the call stores the needed size in pcbEncoded. So it is called
        /// once to size the buffer and again to fill it, and SetLastError lets
        /// Marshal.GetLastWin32Error report a failure.
        /// </summary>
        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertStrToName(
                UInt32 dwCertEncodingType, string pszX500,
                UInt32 dwStrType, IntPtr pvReserved,
                [In, Out] byte[] pbEncoded,
                ref UInt32 pcbEncoded, IntPtr @other);

        [DllImport("crypt32.dll", SetLastError = true)]
        public static extern bool CertFreeCertificateContext(IntPtr hCertStore);
    }
}
