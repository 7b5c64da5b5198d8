/*
 * Holds a licence class name as text and resolves it to a Type on demand, without throwing when
 * the type is unknown.
 */
using System;
using SYDENOR.Interop.RPC.InterfaceGenerator.Properties;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Licensing
{
    /// <summary>Points to the licence class by its assembly qualified type name.</summary>
    public class LicenseTypePointer
    {
        private readonly string _assemblyQualifiedTypeName;

        public LicenseTypePointer(string assemblyQualifiedTypeName)
        {
            _assemblyQualifiedTypeName = assemblyQualifiedTypeName;
        }

        public static explicit operator Type(LicenseTypePointer pointer)
        {
            // Type.GetType with false returns null for an unknown type, just as an empty name
            // does, so callers must test for null.
            return string.IsNullOrEmpty(pointer._assemblyQualifiedTypeName) ? null : Type.GetType(pointer._assemblyQualifiedTypeName, false);
        }

        public override string ToString()
        {
            var type = (Type)this;
            // An unresolved name is shown unchanged after the resource text, so a misspelled type
            // name stays visible.
            return type != null ? type.FullName : Resources.LicenseTypePointer_ToString_Type_not_recognized_ + _assemblyQualifiedTypeName;
        }
    }
}
