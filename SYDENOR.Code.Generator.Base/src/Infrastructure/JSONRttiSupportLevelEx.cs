/*
 * Maps each JSONRttiSupportLevel to the interface marked for it with MirrorInterfaceForAttribute,
 * using a lookup built once by scanning every type in the assembly holding IMirror<>.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.MirroringSupport;
namespace SYDENOR.Code.Generator.Base.Infrastructure {
    public static class JSONRttiSupportLevelEx {
        private static readonly ILookup<JSONRttiSupportLevel, Type> Table;
        static JSONRttiSupportLevelEx() {
            var table = from type in typeof(IMirror<>).Assembly.GetTypes()
                        let attributes = type.GetCustomAttributes(typeof(MirrorInterfaceForAttribute), false)
                        where attributes != null
                        where attributes.Length == 1
                        let attribute = (MirrorInterfaceForAttribute) attributes[0]
                        select new {Type = type, attribute.Supports};
            // Grouping by level lets several types share one level; GetMirrorInterface then throws
            // instead of choosing one.
            Table = table.ToLookup(pAnnotated => pAnnotated.Supports, pAnnotated => pAnnotated.Type);
        }

        [NotNull]
        public static Type GetMirrorInterface(this JSONRttiSupportLevel @this) {
            // An unmapped level gives an empty group and so null here, which is turned into an
            // ArgumentException.
            var value = Table[@this].SingleOrDefault();
            if (value == null) {
                throw new ArgumentException(string.Format("Cannot find Mirror interface for {0}", @this), "this");
            }
            return value;
        }
    }
}
