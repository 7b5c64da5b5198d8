/*
 * Immutable snapshot of a certificate's serial number, subject, issuer, private-key presence,
 * validity window and signature algorithm. It is marked serializable and compares by value over
 * all seven fields. ToString renders the fields in a braced name = value form. GetHashCode folds
 * the same fields that Equals compares, so equal instances hash alike.
 */
using System;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing {
    [Serializable]
    public class CertificateDisplay {
        /// <summary>
        /// All fields are readonly and assigned only in the constructor, so an instance never
        /// changes after creation.
        /// </summary>
        private readonly string _serialNumber;
        private readonly string _subjectName;
        private readonly string _issuerName;
        private readonly bool _hasPrivateKey;
        private readonly DateTime _notBefore;
        private readonly DateTime _notAfter;
        private readonly string _signatureAlgorithm;

        public string SerialNumber { get { return _serialNumber; } }
        public string SubjectName { get { return _subjectName; } }
        public string IssuerName { get { return _issuerName; } }
        public bool HasPrivateKey { get { return _hasPrivateKey; } }
        public DateTime NotBefore { get { return _notBefore; } }
        public DateTime NotAfter { get { return _notAfter; } }
        public string SignatureAlgorithm { get { return _signatureAlgorithm; } }

        public CertificateDisplay(string serialNumber, string subjectName, string issuerName, bool hasPrivateKey, DateTime notBefore, DateTime notAfter, string signatureAlgorithm) {
            _serialNumber = serialNumber;
            _subjectName = subjectName;
            _issuerName = issuerName;
            _hasPrivateKey = hasPrivateKey;
            _notBefore = notBefore;
            _notAfter = notAfter;
            _signatureAlgorithm = signatureAlgorithm;
        }

        public override string ToString() {
            // Fields are appended in declaration order; a null string appends nothing, and the
            // bool and DateTime values use their default ToString, so dates follow the current
            // culture, e.g. "{ SerialNumber = 01, SubjectName = CN=A, ..., HasPrivateKey = True,
            // ... }".
            var returnValue = new System.Text.StringBuilder();
            
            returnValue.Append("{ SerialNumber = ");
            returnValue.Append(SerialNumber);
            
            returnValue.Append(", SubjectName = ");
            returnValue.Append(SubjectName);
            
            returnValue.Append(", IssuerName = ");
            returnValue.Append(IssuerName);
            
            returnValue.Append(", HasPrivateKey = ");
            returnValue.Append(HasPrivateKey);
            
            returnValue.Append(", NotBefore = ");
            returnValue.Append(NotBefore);

            returnValue.Append(", NotAfter = ");
            returnValue.Append(NotAfter);

            returnValue.Append(", SignatureAlgorithm = ");
            returnValue.Append(SignatureAlgorithm);

            returnValue.Append(" }");
            
            return returnValue.ToString();
        }

        public override bool Equals(object value) {
            // Null or any object that is not a CertificateDisplay gives false; strings compare
            // ordinally with null equal to null, and DateTime equality compares ticks only,
            // ignoring Kind.
            var other = value as CertificateDisplay;
            return other != null && (System.Collections.Generic.EqualityComparer<string>.Default.Equals(other.SerialNumber, this.SerialNumber) && System.Collections.Generic.EqualityComparer<string>.Default.Equals(other.SubjectName, this.SubjectName) && System.Collections.Generic.EqualityComparer<string>.Default.Equals(other.IssuerName, this.IssuerName) && System.Collections.Generic.EqualityComparer<bool>.Default.Equals(other.HasPrivateKey, this.HasPrivateKey) && System.Collections.Generic.EqualityComparer<DateTime>.Default.Equals(other.NotBefore, this.NotBefore) && System.Collections.Generic.EqualityComparer<DateTime>.Default.Equals(other.NotAfter, this.NotAfter) && System.Collections.Generic.EqualityComparer<string>.Default.Equals(other.SignatureAlgorithm, this.SignatureAlgorithm));
        }

        public override int GetHashCode() {
            // Each field is folded in as hash = -1521134295 * hash + fieldHash, starting from the
            // seed; a null string contributes 0, and the multiplication wraps on overflow in C#'s
            // default unchecked context.
            int hashCode = 2049903426;
            hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(SerialNumber);
            hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(SubjectName);
            hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(IssuerName);
            hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<bool>.Default.GetHashCode(HasPrivateKey);
            hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<DateTime>.Default.GetHashCode(NotBefore);
            hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<DateTime>.Default.GetHashCode(NotAfter);
            hashCode = (-1521134295) * hashCode + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(SignatureAlgorithm);
            return hashCode;
        }
    }
}
