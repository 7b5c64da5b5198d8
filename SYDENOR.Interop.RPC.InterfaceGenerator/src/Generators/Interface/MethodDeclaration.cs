/*
 * Generates, for one parsed method, the pieces an RPC interface needs: a handler delegate and
 * event, optional type aliases, GUID constants, and a return-handler delegate. The event's
 * parameters come from the declaration, but its first parameter is replaced with the backend's
 * first unpacker delegate parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.Interface
{
    internal static class MethodDeclaration
    {
        /// <summary>
        /// Slot 0 of the copied parameter array is overwritten, so unpackerParams must hold at
        /// least one entry.
        /// </summary>
        private static IParameterTuple[] EventParametersWithGuidArrayAsSender([NotNull] this IDeclaration declaration,
            IList<IParameterTuple> unpackerParams)
        {
            const int detachIndex = 1;
            var parameters = declaration.Parameters.ToArray(0, detachIndex);
            parameters[0] = unpackerParams[0];
            return parameters;
        }

        public static void CreateMethodInterfaceDeclaration([NotNull] this IBackend @this, [NotNull] IGenIface iface, [NotNull] IGenNamespace genNamespace, [NotNull] IDeclaration decl, IGenClass constants)
        {
            var unpackerParams = @this.GetUnpackerDelegateParams();
            var sender0ParameterOnly = EventParametersWithGuidArrayAsSender(decl, unpackerParams);
            var returnType = decl.ReturnType;
            // A void return type leaves the return-handler delegate below without a result
            // parameter.
            var returnTypeIsVoid = @this.GetVoid().Equals(returnType);
            var attr = @this.CreateMethodAttribute(decl.Guid);

            genNamespace.Add(@this.CreateDelegateDecl(decl.OverloadedHandlerName, returnType, sender0ParameterOnly));
            @this.CreateEvent(iface, decl.OverloadedName, @this.CreateFromNative(decl.OverloadedHandlerName), false, attr, sender0ParameterOnly);

            // Aliases are made only for languages that need array aliasing. TryGetAlias yields
            // zero or more aliases per parameter type, and all of them are added together.
            if (@this.CurrentLanguage().NeedsArrayAliasing())
            {
                var aliases = from parameter in decl.Parameters
                                 from alias in @this.TryGetAlias(parameter.Type)
                                 select alias;

                @this.AddAliases(genNamespace, true, aliases);
            }

            @this.AddConstants(genNamespace, constants, decl.Guid);
            // The return handler always takes the first unpacker parameter. For a non-void result,
            // a second parameter named returnArg of that type is added, so an int result gives
            // (unpacker parameter, int returnArg). For void, null is passed in its place.
            genNamespace.Add(@this.CreateDelegateDecl(decl.OverloadedReturnHandlerName, @this.GetVoid(), unpackerParams[0], returnTypeIsVoid ? null : new ParameterTuple(returnType, "returnArg")));
        }
    }
}
