/*
 * Helpers over generated properties: finding the deepest array rank among their return types, and
 * attaching getters and setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.Methods {
    public static class GenPropertyHelper {
        public static int MaxNumberOfArrayDimensions(this IEnumerable<IGenProperty> @this) {
            // DefaultIfEmpty makes an empty sequence give 0 instead of making Max throw.
            return @this.Select(pProp => pProp.ReturnType.Mirrored.Dimensions.Count).DefaultIfEmpty().Max();
        }

        public static void Add(this IGenProperty property, params IGenPropertyGetterOrSetter[] getterOrSetters) {
            // Records the accessors and also adds each one to the property's content.
            property.GettorOrSetters = getterOrSetters;
            foreach (var getterOrSetter in getterOrSetters) {
                property.Add(getterOrSetter);
            }
        }
    }
}
