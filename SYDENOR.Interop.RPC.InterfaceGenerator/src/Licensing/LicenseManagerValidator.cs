/*
 * Turns the licence file of a definition folder into a licence object. The file is read as a
 * licence record, and the document embedded in it is checked against the licence signing
 * certificate. Only that signed document is then read back as the record that is used. The
 * record's licence type pointer chooses the concrete LicenseBase subclass to instantiate. A
 * missing file, an unreadable or unsigned record, or an unusable type gives an InvalidLicense.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using System.Xml.Serialization;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing
{
    /// <summary>
    /// Reads the licence file of a definition folder, verifies its signature against the licence signing certificate
    /// and creates the licence class it names.
    /// </summary>
    public class LicenseManagerValidator
    {
        public const string LicenseFileName = "license.xml";

        private readonly DirectoryInfo _definitionDirectory;

        public LicenseManagerValidator(DirectoryInfo definitionDirectory)
        {
            _definitionDirectory = definitionDirectory;
        }

        public LicenseBase GetLicense()
        {
            var licenseFile = new FileInfo(Path.Combine(_definitionDirectory.FullName, LicenseFileName));
            LicenseInfoRecord signedRecord;
            // With no file or a failed check the licence gets an empty info, so nothing from an
            // unverified file reaches it.
            if (!licenseFile.Exists || !TryReadSignedRecord(licenseFile, FennorenCertificate.LicenseSigningCertificate(), out signedRecord))
            {
                return new InvalidLicense(new LicenseInfoClass());
            }

            var info = new LicenseInfoClass(signedRecord);
            // The pointer converts to null when its name is empty or the type cannot be loaded.
            var licenseType = (Type)info.LicenseType;
            // Abstract types and types outside LicenseBase are rejected but still keep the
            // verified info, unlike the case above.
            if (licenseType == null || licenseType.IsAbstract || !typeof(LicenseBase).IsAssignableFrom(licenseType))
            {
                return new InvalidLicense(info);
            }
            // The licence class needs a constructor taking the info object, because Activator
            // selects the constructor by that argument.
            return (LicenseBase)Activator.CreateInstance(licenseType, info);
        }

        private static bool TryReadSignedRecord(FileInfo licenseFile, X509Certificate2 certificate, out LicenseInfoRecord signedRecord)
        {
            signedRecord = default(LicenseInfoRecord);
            var serializer = new XmlSerializer(typeof(LicenseInfoRecord));
            try
            {
                LicenseInfoRecord record;
                using (var stream = licenseFile.OpenRead())
                {
                    // This outer record comes straight from the file; only its SignedXml text is
                    // used and its other fields are discarded.
                    record = (LicenseInfoRecord)serializer.Deserialize(stream);
                }
                if (certificate == null || string.IsNullOrEmpty(record.SignedXml))
                {
                    return false;
                }

                // The embedded text is parsed into its own XML document, which holds both the
                // licence data and its signature.
                var signedDocument = record.DeserializeSignedXmlDocument();
                if (!IsSignedBy(signedDocument, certificate))
                {
                    return false;
                }
                // The record is read a second time from the verified document, so every field
                // returned is a signed one.
                using (var reader = new XmlNodeReader(signedDocument))
                {
                    signedRecord = (LicenseInfoRecord)serializer.Deserialize(reader);
                }
                return true;
            }
            catch (InvalidOperationException)
            {
                return false; // not a licence record
            }
            catch (XmlException)
            {
                return false; // signed part is no XML document
            }
            catch (CryptographicException)
            {
                return false; // malformed signature
            }
        }

        private static bool IsSignedBy(XmlDocument signedDocument, X509Certificate2 certificate)
        {
            var signatures = signedDocument.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            // Zero or several signatures are refused, so the one checked is the only signature in
            // the document.
            if (signatures.Count != 1)
            {
                return false;
            }
            var signedXml = new SignedXml(signedDocument);
            // Passing true to CheckSignature tests the signature against the certificate's public
            // key alone, without building a certificate chain. The && means it only runs if some
            // reference covers the whole document.
            signedXml.LoadXml((XmlElement)signatures[0]);
            // the signature must cover the whole document, not just a part of it
            return signedXml.SignedInfo.References.Cast<Reference>().Any(reference => reference.Uri == "")
                   && signedXml.CheckSignature(certificate, true);
        }
    }
}
