/*
 * Builds the fire method of a calling stub class: the outgoing call, an event raised with the
 * returned value, and an unpacker that decodes the native reply into that event. The method's guid
 * is appended to a copy of the given guid constants and also to methodGuids, which the caller
 * collects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.Shared;

#pragma warning disable 1591

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.CallingStubs
{
    internal static class Serializers
    {
        public static void CreateFireMethod([NotNull] this IBackend @this, string ifaceName, [NotNull] IGenClass sender,
            IDeclaration declaration, [NotNull, ItemNotNull] IEnumerable<KeyValuePair<GuidIndex, IGenMultiLine>> guids,
            [NotNull, ItemNotNull] IParameterTuple[] unpackerParams, [NotNull] ICollection<Guid> methodGuids)
        {
            /* create the fire method */
            var returnParameter =
                new ParameterTuple(declaration.ReturnType, @this.GetNameOfReturnValue());

            // The deepest array nesting among the unpacker parameters is passed to both the
            // calling stub and the unpacker.
            var maxParameterArrayDimensions = unpackerParams.MaxNumberOfArrayDimensions();

            var guidList = guids.ToList();
            guidList.Add(@this.CeateGuidConst(GuidIndex.MethodID, sender.Namespace, ifaceName, declaration.Guid));

            @this.CreateCallingStub(sender, declaration, maxParameterArrayDimensions, guidList);

            @this.CreateEvent(
                sender, declaration.OverloadedReturnName, @this.CreateFromNative(declaration.OverloadedReturnHandlerName),
                true, null, returnParameter);

            var unpacker = @this.CreateUnpackerMethod(declaration, declaration.OverloadedReturnName,
                maxParameterArrayDimensions, unpackerParams);

            methodGuids.Add(declaration.Guid);
            // The unpacker returns void and takes only the return parameter, matching the event's
            // single argument.
            @this.CreateUnpackerBody(declaration, @this.GetVoid(), unpacker, returnParameter);

            sender.Add(unpacker);
        }
    }
}
