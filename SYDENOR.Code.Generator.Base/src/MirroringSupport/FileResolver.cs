/*
 * Callback that maps a user-defined type to a sequence of unit descriptors; UnitsToImport can take
 * one as its default resolver.
 */
using SYDENOR.Code.Generator.Base.Infrastructure;
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public delegate IEnumerable<UnitDesciptor> FileResolver(IUserDefinedType userDefinedType);
}
