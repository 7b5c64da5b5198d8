/*
 * Models one RPC method declaration read from YAML. The constructor hands the method name and
 * GenTypeMirror.Boolean to DeclarationBase. AddParameter turns YAML mapping entries into typed
 * parameters through an ITypeResolver, and OverloadedName derives a distinct method name from
 * those parameters. Because OverloadedName reads Parameters, its result depends on which
 * AddParameter calls succeeded and in what order.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.CSharp;
using SYDENOR.Data.Yaml;
using SYDENOR.Interop.RPC.Shared;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Mirror
{
    public class Declaration : DeclarationBase
    {
        public Declaration(string method)
            : base(method, GenTypeMirror.Boolean)
        {
        }

        public override string OverloadedName
        {
            get
            {
                // Builds the suffix by joining MirrorToName of each parameter in list order. It
                // uses the parameter's Delphi native declaration when it has a mirror and its
                // plain name otherwise.
                var namePart = Parameters.Aggregate("", (current, parameter) =>
                        current + MirrorToName(parameter.Mirrored != null
                                                   ? parameter.Mirrored.ToNativeDecl(Language.Delphi)
                                                   : parameter.Name));
                // The suffix is used only when NeedsSpecificOverloadName is set and the suffix is
                // non-empty. For example, Method "Send" with suffix "AB" yields "SendWithAB",
                // while a method with no parameters stays "Send".
                return Method + (NeedsSpecificOverloadName && !string.IsNullOrEmpty(namePart) ? "With" + namePart : "");
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Myassertion: all cornercases are tested")]
        public override void AddParameter(ITypeResolver parser, GenPassMode callType, object param)
        {
            // Only the first entry of the mapping is taken, so a mapping with several entries adds
            // just one parameter. Anything other than an IMapping is rejected with an
            // ArgumentException naming param.
            if (param is IMapping)
            {
                AddParameter(parser, callType, ((IMapping)param).First());
            }
            else
            {
                throw new ArgumentException(string.Format("param is not of type {0} but of type: {1}", typeof(IMapping),
                                                          param.GetType()), "param");
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1",
            Justification =
                "My assertion: all corner cases are tested")]
        private void AddParameter(ITypeResolver parser, GenPassMode callType, IMappingEntry paramDef)
        {
            // The entry's key is the parameter name and its value is the type name, which the
            // resolver turns into a type tuple.
            var name = paramDef.KeyText();
            var typeName = paramDef.ValueText();
            ITypeTuple typeTuple = parser.ResolveType(typeName);
            // An unresolved type is logged rather than thrown, and the parameter is skipped. Later
            // parameters are still added, and OverloadedName leaves the skipped one out.
            if (typeTuple == null)
            {
                ProgramState.Logger.Log(this, new ArgumentException(string.Format("parameter: {0}->{1} [{2}] could not be resolved!", name, typeName, callType), "paramDef"));
            }
            else
            {
                Parameters.Add(new ParameterTuple(typeTuple, name.FirstToLower(), callType));
            }
            // Runs for resolved and unresolved parameters alike, logging a null tuple on failure.
            ProgramState.Logger.Log(this, "parameter: {0}->{1} [{2}] resolved: {3}", name, typeName, callType, typeTuple);
        }
    }
}
