/*
 * Declares a Boolean filter over type mirrors, and a transformation delegate that takes
 * parameters, an ADT mirror and its property tuples.
 */
using System;
using System.Collections.Generic;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.AbstractDataTypes
{
    public delegate Boolean PropertyFilter(IGenTypeMirror mirror);

    delegate void Transformation(TransformationParameters parameters, IADTMirror adtMirror, IEnumerable<IPropertyTuple> propertiesTuple);
}
