/*
 * Narrows IGenADT to a distinct IGenIface type without adding members.
 */
namespace SYDENOR.Code.Generator.Base.ADT
{
    public interface IGenIface : IGenADT
    {
    }
}
