/*
 * Checks that the program refuses to run without a valid licence file, and that a licence object
 * is valid only for the type its info names. The first theory puts one of four kinds of licence
 * file in the definitions folder: none, one with no signed part, one whose signed part fails, and
 * one that is not a licence record. It then expects Program.Run to throw LicenseException and the
 * validator to return InvalidLicense. LicenceFile builds the file text by XML-serializing a
 * LicenseInfoRecord.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using SYDENOR.Interop.RPC.InterfaceGenerator;
using SYDENOR.Interop.RPC.InterfaceGenerator.Licensing;
using Xunit;

namespace SYDENOR.Tests.P005_Front
{
    [Collection("ProgramState")]
    public class LicenceTests
    {
        /// <summary>
        /// An assembly-qualified name in its short "type, assembly" form.
        /// </summary>
        private const string StandardType = "SYDENOR.Interop.RPC.InterfaceGenerator.Licensing.StandardLicense, SYDENOR.Interop.RPC.InterfaceGenerator";

        private static string LicenceFile(string signedXml)
        {
            // With signedXml null, the serialized record carries no signed part, which is the
            // unsigned case.
            var record = new LicenseInfoRecord
            {
                ID = Guid.NewGuid(),
                LicenseeName = "Mallory",
                LicenseType = StandardType,
                DateIssued = new DateTime(2020, 1, 1),
                SignedXml = signedXml
            };
            var text = new StringWriter();
            new XmlSerializer(typeof(LicenseInfoRecord)).Serialize(text, record);
            return text.ToString();
        }

        // the signed part names the standard licence too, but its signature does not match the content
        private static readonly string TamperedSignedXml =
            "<LicenseInfoRecord ID=\"" + Guid.Empty + "\"><LicenseeName>Mallory</LicenseeName><LicenseType>" + StandardType + "</LicenseType>" +
            "<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo>" +
            "<CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\" />" +
            "<SignatureMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#rsa-sha1\" />" +
            "<Reference URI=\"\"><Transforms><Transform Algorithm=\"http://www.w3.org/2000/09/xmldsig#enveloped-signature\" /></Transforms>" +
            "<DigestMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#sha1\" /><DigestValue>AAAAAAAAAAAAAAAAAAAAAAAAAAA=</DigestValue></Reference>" +
            "</SignedInfo><SignatureValue>AAAA</SignatureValue></Signature></LicenseInfoRecord>";

        [Theory]
        [InlineData("none")]
        [InlineData("unsigned")]
        [InlineData("tampered")]
        [InlineData("no licence record")]
        public void P1_Run_WithoutValidLicence_StopsWithLicenceMessage(string licenceFile)
        {
            var definitions = P005Support.UseNewProfile();
            // The validator looks for the licence file under this name in the definitions folder
            // of the active profile.
            var path = Path.Combine(definitions.FullName, LicenseManagerValidator.LicenseFileName);
            if (licenceFile == "unsigned") File.WriteAllText(path, LicenceFile(null), Encoding.UTF8);
            if (licenceFile == "tampered") File.WriteAllText(path, LicenceFile(TamperedSignedXml), Encoding.UTF8);
            if (licenceFile == "no licence record") File.WriteAllText(path, "<html>not a licence</html>", Encoding.UTF8);

            // Run uses the profile that UseNewProfile just made active.
            var refused = Assert.Throws<LicenseException>(() => Program.Run());

            Assert.Contains("invalid license", refused.Message);
            // A validator on the same folder gives InvalidLicense in every case, not only when Run
            // throws.
            Assert.IsType<InvalidLicense>(new LicenseManagerValidator(definitions).GetLicense());
        }

        [Theory]
        [InlineData(typeof(StandardLicense), true)]
        [InlineData(typeof(TrialLicense), false)]
        [InlineData(null, false)]
        public void LicenceClass_IsValidOnlyForTheTypeTheInfoNames(Type named, bool valid)
        {
            // With null, the info names a type that does not exist, so it cannot be resolved.
            var info = new LicenseInfoClass(new LicenseInfoRecord { LicenseType = named == null ? "No.Such.Type, Nowhere" : named.AssemblyQualifiedName });

            // StandardLicense is valid only when the info names StandardLicense itself. A
            // TrialLicense name makes it invalid.
            Assert.Equal(valid, new StandardLicense(info).IsValid);
            // An unresolved type name is reported as a text starting with "Type not recognized".
            if (named == null) Assert.StartsWith("Type not recognized", info.LicenseType.ToString());
        }
    }
}
