/*
 * Implements three statement handlers of the definition parser. An import hands its data item on
 * to ImportModule. An enum definition builds an EnumMirror and appends it to the parser's enum
 * list. The dynamic in: call adds parameters to the declaration being read. Input of the wrong
 * shape ends in a SyntaxException.
 */
using System;
using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Data.Yaml;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser {
    public partial class Parser {
        private void ImportStmtImpl(int indent, string parent, object imports) {
            // Only a data item can be imported; any other value, null included, fails here before
            // ImportModule runs.
            if (!(imports is IDataItem)) {
                throw new SyntaxException(string.Format("import-from needs a module or a list of modules, but has: {0}", imports));
            }
            ImportModule(indent, parent, (IDataItem) imports);
        }

        private void DefineEnumImpl(int indent, string parent, IMappingEntry item) {
            var mirror = new EnumMirror(item.KeyText());
            // Each value item under the mapping entry becomes one constant, in source order; the
            // mirror takes the entry's key as its name.
            foreach (IDataItem @enum in item.IterateOverValue<IDataItem>()) {
                AddEnumConstant(mirror, @enum);
            }
            // The enum is registered only after all constants are added, so a throwing constant
            // leaves no half-built enum in _enums.
            _enums.Add(mirror);
        }

        [Callable]
        private void Dyn_in(int indent, string method, Object dynParameters) {
            ItemInDeclaration item;
            // The dynamic call must pass the current declaration together with its value; anything
            // else is a syntax error.
            if (!dynParameters.IsAs(out item)) {
                throw new SyntaxException(string.Format("in: needs a reference to the current declaration!, but has: {0} of type: {1}", dynParameters, dynParameters.GetType()));
            }
            // Each item becomes one parameter with no pass mode, in list order.
            foreach (IDataItem parameter in item.Value.IterateOverItems()) {
                item.Declaration.AddParameter(this, GenPassMode.None, parameter);
            }
        }
    }
}
