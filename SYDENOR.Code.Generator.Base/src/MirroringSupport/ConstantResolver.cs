/*
 * Callback that maps a constant's name to a 64-bit value, or to null.
 */
using System;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public delegate Int64? ConstantResolver(String constantName);
}
