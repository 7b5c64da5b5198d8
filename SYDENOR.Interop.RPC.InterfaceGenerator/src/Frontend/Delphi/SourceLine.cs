/*
 * Holds one line of Delphi source with its file and a compressed copy built in the constructor,
 * with whitespace, brace-delimited comments and trailing // comments removed. Equality, hashing
 * and ToString use only the compressed text and the file, so lines that differ only in spacing or
 * comments match.
 */
using System;
using System.IO;
using System.Text;
using SYDENOR.Code.Extension.StringHelper;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Frontend.Delphi
{
    internal class SourceLine : IEquatable<SourceLine>
    {
        private readonly string _original;
        private readonly string _compressed;
        private readonly FileInfo _file;

        public SourceLine(FileInfo file, string original)
        {
            _file = file;

            _original = original;

            // Example: "  x := 1; { note } // done" becomes "x:=1;".
            _compressed =
                RegexHelper.RecursiveReplace(new StringBuilder(original),
                    new[]
                    {
                        new[] {@"\s", ""},
                        new[] {@"\{[^\}]*\}", ""},
                        new[] {@"([^//]*)(//.*)?", "$1"}
                    }).ToString();
        }

        public string Original
        {
            get { return _original; }
        }

        public string Compressed
        {
            get { return _compressed; }
        }

        public FileInfo File
        {
            get { return _file; }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // An exact type check, so a subclass instance never equals a SourceLine.
            if (obj.GetType() != typeof (SourceLine))
                return false;

            return Equals((SourceLine) obj);
        }

        public override string ToString()
        {
            return _compressed;
        }

        public bool Equals(SourceLine other)
        {
            if (ReferenceEquals(null, other))
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // FileInfo does not override Equals, so lines match only when they share the same
            // FileInfo instance, not merely the same path.
            return Equals(other._compressed, _compressed) && Equals(other._file, _file);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // A null field contributes 0 to the hash.
                return ((_compressed != null ? _compressed.GetHashCode() : 0)*397) ^ (_file != null ? _file.GetHashCode() : 0);
            }
        }

        public static bool operator ==(SourceLine left, SourceLine right)
        {
            // The static object.Equals handles null on either side before calling the override.
            return Equals(left, right);
        }

        public static bool operator !=(SourceLine left, SourceLine right)
        {
            return !Equals(left, right);
        }
    }
}
