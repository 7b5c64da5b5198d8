/*
 * An immutable value that names a compilation unit by file, unit name and assembly, with a flag
 * for generated units. Equality and hashing use only File, Unit and Assembly.
 */
using System;  // IEquatable

using SYDENOR.Code.Extension.ObjectHelper;


namespace SYDENOR.Code.Generator.Base.Infrastructure
{
    /// <summary>
    /// immutable object for being placed into <see cref="LoadedCompilationUnit"/>
    /// </summary>
    public struct UnitDesciptor : IEquatable<UnitDesciptor>
    {
        public readonly string File;
        public readonly string Unit;
        public readonly string Assembly;
        public readonly bool Generated;


        public UnitDesciptor(string file = null, string unit = null, string assembly = null, bool generated = false)
        {
            File = file;
            Unit = unit;
            Assembly = assembly;
            Generated = generated;
        }

        /// <summary>
        /// Only the unit's fully qualified name is kept here, and File and Assembly stay null.
        /// </summary>
        public UnitDesciptor(IFullyQualifiedName unit) : this(null, unit.FullyQualified) { }



        #region Object Members

        /// <summary>
        /// Generated is not compared, so two descriptors that differ only in that flag are equal.
        /// </summary>
        public bool Equals(UnitDesciptor other)
        {
            return File == other.File && Unit == other.Unit && Assembly == other.Assembly;
        }

        public override bool Equals(object obj)
        {
            UnitDesciptor o;
            return obj.IsAs(out o) && Equals(o);
        }

        public override int GetHashCode()
        {
            int hashCode = 977;
            // A null field adds 0. Because each step multiplies before adding, the field order
            // matters: swapping the File and Unit values changes the hash.
            hashCode = hashCode * 233 + (File == null ? 0 : File.GetHashCode());
            hashCode = hashCode * 233 + (Unit == null ? 0 : Unit.GetHashCode());
            hashCode = hashCode * 233 + (Assembly == null ? 0 : Assembly.GetHashCode());
            return hashCode;
        }

        public override string ToString()
        {
            // Null fields concatenate as empty text. With only Unit "A" set, the result is "A in
            // from ".
            return Unit + " in " + File + " from " + Assembly;
        }
        #endregion Object Members
    }
}
