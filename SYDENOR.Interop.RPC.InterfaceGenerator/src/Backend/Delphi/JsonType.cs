/*
 * Lists the kinds of JSON value the Delphi backend tells apart.
 */
namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend.Delphi
{
    public enum JsonType
    {
        Null,
        Boolean,
        Double,
        Currency,
        Int,
        Object,
        Array,
        String
    }
}
