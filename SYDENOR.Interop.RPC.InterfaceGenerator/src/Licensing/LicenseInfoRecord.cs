/*
 * XML-serialisable license record whose SignedXml field carries a signed XML document as text; the
 * methods convert between that text, an XmlDocument and a file.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using JetBrains.Annotations;

#pragma warning disable 1591

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing
{
    [Serializable]
    public struct LicenseInfoRecord
    {
        [XmlAttribute]
        public Guid ID;

        [XmlElement]
        public string LicenseeName;

        [XmlElement]
        public string LicenseeEmail;

        [XmlElement]
        public string LicenseeCompany;

        [XmlElement]
        public string LicenseType;

        [XmlElement]
        public DateTime DateIssued;

        [XmlElement]
        public string AmountPaid;

        [XmlElement]
        public string Paypal;

        [XmlElement]
        public DateTime? DatePaid;

        [XmlElement]
        public string SignedXml;

        public LicenseInfoRecord SerializeSignedXmlDocument(XmlDocument xmlDocument)
        {
            var str = new StringBuilder(1024);

            // The document's content is written through an XmlTextWriter into the StringBuilder
            // and stored; since this is a struct, the returned value is a copy carrying the new
            // SignedXml.
            using (var tw = new XmlTextWriter(new StringWriter(str)))
            {
                xmlDocument.WriteContentTo(tw);

                SignedXml = str.ToString();
            }

            return this;
        }

#pragma warning disable 612
        [Pure]
#pragma warning restore 612
        public XmlDocument DeserializeSignedXmlDocument()
        {
            var xdoc = new XmlDocument();
            // With XmlResolver null, no external resources are fetched while loading the text.
            xdoc.XmlResolver = null;
            xdoc.LoadXml(SignedXml);
            return xdoc;
        }

        public void DeserializeSignedXmlDocument(string fileName)
        {
            // FileMode.Create overwrites an existing file; the text is written as UTF-8 followed
            // by a line terminator.
            using (var writer = new StreamWriter(new FileStream(fileName, FileMode.Create), Encoding.UTF8))
            {
                writer.WriteLine(SignedXml);
            }
        }
    }
}
