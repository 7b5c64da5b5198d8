/*
 * Read-only wrapper around a LicenseInfoRecord. An instance is built from a record, or from
 * another wrapper optionally passed through a transform, or by default from a new record that
 * names InvalidLicense as its type. Properties read straight through to the record, with
 * LicenseType wrapped in a LicenseTypePointer. The record can be serialized into an XmlDocument,
 * passed to DeserializeSignedXmlDocument, or obtained by implicit conversion.
 */
namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing {
  using System;
  using System.IO;
  using System.Xml;
  using System.Xml.Serialization;
  using Code.Extension.IOHelper;

  public class LicenseInfoClass {
    private readonly LicenseInfoRecord _record;



    public LicenseInfoClass(LicenseInfoClass info, Func<LicenseInfoRecord, LicenseInfoRecord> transformFunction = null) {
      // Without a transform the same record instance is reused, so both wrappers share it.
      if (transformFunction == null) transformFunction = pOld => pOld;
        _record = transformFunction(info._record);
      }

      public LicenseInfoClass() {
      // The default stores InvalidLicense by its assembly-qualified name, the form from which
      // LicenseTypePointer is built.
      _record = new LicenseInfoRecord()
      {LicenseType = typeof (InvalidLicense).AssemblyQualifiedName};
      }

      public LicenseInfoClass(LicenseInfoRecord record) {
        _record = record;
        }

      public Guid ID { get { return _record.ID; } }
      public string LicenseeName { get { return _record.LicenseeName; } }
      public string LicenseeEmail { get { return _record.LicenseeEmail; } }
      public string LicenseeCompany { get { return _record.LicenseeCompany; } }
      public LicenseTypePointer LicenseType { get { return new LicenseTypePointer(_record.LicenseType); } }
      public string Paypal { get { return _record.Paypal; } }
      public string AmountPaid { get { return _record.AmountPaid; } }
      public DateTime? PaidDate { get { return _record.DatePaid; } }
      public DateTime DateIssused { get { return _record.DateIssued; } }

      public XmlDocument ToXmlDocument() {
        var serializer = new XmlSerializer(typeof(LicenseInfoRecord));
        var xmlInfo = new XmlDocument();
        using (var memoryStream = new MemoryStream()) {
          serializer.Serialize(memoryStream, _record);
          // The stream is rewound after serializing, because otherwise Load would start reading at
          // its end.
          memoryStream.Rewind();
          xmlInfo.Load(memoryStream);
          memoryStream.Close();
          }
        return xmlInfo;
        }

      public XmlDocument ToSignedXmlDocument() {
        return _record.DeserializeSignedXmlDocument();
        }
        public void ToSignedXmlDocument(string fileName) {
          _record.DeserializeSignedXmlDocument(fileName);
          }
        /// <summary>
        /// Yields the wrapped record itself, not a copy.
        /// </summary>
        public static implicit operator LicenseInfoRecord(LicenseInfoClass license) {
          return license._record;
          }

  }
}
