/*
 * Narrows IGenADT to a distinct IGenClass type without adding members.
 */
using SYDENOR.Code.Generator.Base.ADT;

namespace SYDENOR.Code.Generator.Base.Classes
{
    public interface IGenClass : IGenADT
    {
    }
}
