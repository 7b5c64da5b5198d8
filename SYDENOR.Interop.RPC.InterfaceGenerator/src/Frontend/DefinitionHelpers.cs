/*
 * Checks whether the last segment of a dotted name is "I" followed by an uppercase letter:
 * "Ns.IFoo" is true, while "Ns.Item", "IFoo" and ".IFoo" are false.
 */
namespace SYDENOR.Interop.RPC.InterfaceGenerator.Frontend
{
    public static class DefinitionHelpers
    {
        public static bool IsInterface(string name)
        {
            int classNameDelimiter = name.LastIndexOf('.');
            int interfaceDelimiter = classNameDelimiter + 1;
            int interfaceNameStart = classNameDelimiter + 2;
            return classNameDelimiter > 0
                && name.Length > interfaceNameStart
                && name[interfaceDelimiter] == 'I'
                && char.IsUpper(name[interfaceNameStart]);
        }
    }
}
