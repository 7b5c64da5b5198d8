/*
 * Extension helpers on IBackend that derive the unpacker delegate's native name and type from the
 * backend. They also reflect the delegate's parameters from RPCHandler's Invoke method and expose
 * the first of those as the GUID parameter.
 */
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.UnitInfo;
using SYDENOR.Interop.RPC.Shared;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend {
    
    public static class IBackendEx {
        public static Language CurrentLanguage(this IBackend @this) { return @this.InitializedFrom; }

        public static ITypeTuple GetUnpackerDelegateType(this IBackend @this) {
            return @this.CreateFromNative(@this.GetUnpackerDelegateName(), null);
        }

        public static string GetUnpackerDelegateName(this IBackend @this) {
            return @this.GetNativeNameOfType(null, "UnpackerDelegate");
        }

        public static IParameterTuple[] GetUnpackerDelegateParams(this IBackend @this) {
            // The parameter list always mirrors RPCHandler's Invoke signature, so changing that
            // signature changes every generated unpacker.
            return @this.ReflectParameterInfo(typeof(RPCHandler).GetMethod("Invoke").GetParameters());
        }

        public static IParameterTuple GetGuidParameter(this IBackend @this) {
            // Relies on the GUID being the first parameter of RPCHandler's Invoke; reordering
            // those parameters changes what this returns.
            return @this.GetUnpackerDelegateParams()[0];
        }
    }
}
