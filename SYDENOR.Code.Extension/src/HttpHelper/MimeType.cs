/*
 * Models a media type as used in HTTP headers: a major part limited to *, text or application, a
 * minor part, an optional q-value and any remaining parameters. The string constructor parses the
 * text and marks the instance invalid instead of throwing on input it does not recognise.
 * Equality, hashing and the == operator all compare the canonical text built by ToString, which is
 * cached after the first call. Parse hands back the shared Html instance for exactly "text/html".
 */
namespace SYDENOR.Code.Extension.HttpHelper
{
    public class MimeType : System.IEquatable<MimeType>
    {
        public enum Major
        {
            Unknown,
            Any,
            Text,
            Application
        }

        private readonly bool _valid;
        private readonly float _qValue;
        private readonly Major _major;
        private readonly string _minor;
        private readonly string _param;
        /// <summary>
        /// Holds the first ToString result; it is never cleared, which is consistent because every
        /// other field is readonly.
        /// </summary>
        private string _cache;

        /// <summary>
        /// Always marks the instance valid; the q-value is not range-checked here.
        /// </summary>
        public MimeType(Major major, string minor, float qValue = 1.0f, string param = null)
        {
            _major = major;
            _minor = minor;
            _qValue = qValue;
            _param = param;
            _valid = true;
        }

        public MimeType(string type)
        {
            _valid = false;
            _qValue = 1.0F;

            // Only a semicolon after the first character splits off parameters; one at index 0
            // leaves the whole text as the type.
            int semicolon = type.IndexOf(";", System.StringComparison.Ordinal);
            string mime;
            if (semicolon > 0)
            {
                _param = type.Substring(semicolon + 1);
                mime = type.Substring(0, semicolon);
            }
            else
            {
                _param = null;
                mime = type;
            }

            // Without a slash after at least one character the instance stays invalid with major
            // Unknown and a null minor part.
            int idx = mime.IndexOf('/');
            if (idx > 0)
            {
                string major = mime.Substring(0, idx);
                _minor = mime.Substring(idx + 1);
                _major = ParseMajor(major);
                _valid = (_major != Major.Unknown);
            }
            // The q-value is parsed only when the parameters start exactly with "q=" and hold at
            // least one more character; "text/html; q=0.5" has a leading space, so its parameters
            // stay as they are and the q-value stays 1.
            if (!_valid || _param == null ||
                _param.Length < 3 || _param[0] != 'q' || _param[1] != '=')
                return;

            // For "text/plain;q=0.5;level=1" the parameters are "q=0.5;level=1", the next
            // semicolon is at 5, q becomes "0.5" and the parameters become "level=1".
            int nextParam = _param.IndexOf(';', 2);
            string q;
            if (nextParam > 0)
            {
                q = _param.Substring(2, nextParam - 2);
                _param = _param.Substring(nextParam + 1, _param.Length - nextParam - 1);
            }
            else
            {
                q = _param.Substring(2);
                _param = string.Empty;
            }
            // float.TryParse uses the current culture's number format; a parse failure sets the
            // q-value to 0 and a value outside 0 to 1, such as 1.5, leaves the instance invalid.
            _valid = float.TryParse(q, out _qValue) && _qValue >= 0.0f && _qValue <= 1.0f;
        }

        /// <summary>
        /// Compared case-insensitively, so "TEXT" and "Text" both map to Major.Text; any other
        /// major part is Unknown.
        /// </summary>
        private Major ParseMajor(string major)
        {
            switch (major.ToLowerInvariant())
            {
                case "*":
                    return Major.Any;
                case "application":
                    return Major.Application;
                case "text":
                    return Major.Text;
                default:
                    return Major.Unknown;
            }
        }

        public bool IsValid { get { return _valid; } }

        public float QValue { get { return _qValue; } }

        /// <summary>
        /// Compares the canonical text with obj.ToString(), so any object whose ToString gives the
        /// same text counts as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && ToString().Equals(obj.ToString());
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }

        public bool Equals(MimeType other)
        {
            return !ReferenceEquals(other, null) && other.ToString() == ToString();
        }

        /// <summary>
        /// Identical references, including two nulls, are equal; a null left side against a
        /// non-null right side is not.
        /// </summary>
        public static bool operator ==(MimeType a, MimeType b)
        {
            return ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && (a.Equals(b)));
        }

        public static bool operator !=(MimeType a, MimeType b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Major Any prints as "*", others in lower case; the q-value appears only below 1 with up
        /// to three decimals, so (Text, "html", 0.5) gives "text/html;q=0.5".
        /// </summary>
        public override string ToString()
        {
            if (_cache != null)
                return _cache;
            var builder = new System.Text.StringBuilder(20);
            if (_major == Major.Any)
                builder.Append('*');
            else
                builder.Append(_major.ToString().ToLowerInvariant());
            builder.Append('/').Append(_minor);
            if (_qValue < 1.0f)
                builder.AppendFormat(";q={0:0.###}", _qValue);
            if (!string.IsNullOrEmpty(_param))
                builder.Append(';').Append(_param);
            return _cache = builder.ToString();
        }

        /// <summary>
        /// Returns the shared Html instance only for text identical to its canonical form; any
        /// other input, even differing only in case, builds a new MimeType.
        /// </summary>
        public static MimeType Parse(string type)
        {
            if (type == Html.ToString())
                return Html;
            return new MimeType(type);
        }

        /// <summary>
        /// Default content type used by ResponseEx when the caller gives none.
        /// </summary>
        public static readonly MimeType Html = new MimeType(Major.Text, "html");
    }
}
