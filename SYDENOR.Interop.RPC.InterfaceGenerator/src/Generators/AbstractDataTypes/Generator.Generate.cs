/*
 * Turns a parsed type definition into generated code. It resolves the target namespace and creates
 * the module and namespace when needed. It then emits every parsed enum with its constants and
 * adds type aliases mapped to native declarations of the current language. Last, it runs the
 * transformation pass with the proxy-class and serialization callbacks. A definition whose name is
 * an interface name yields null and produces nothing here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.AbstractDataTypes
{
    partial class Generator
    {
        // writes the types of a type definition (no interface): enums, type aliases, then a proxy class for each
        // record/class and the serialization methods of the types that need them
        public override IGenModule Generate(IBackend @this, IParser parser, IGenModule genModule)
        {
            string nameSpace;
            var typeName = @this.GetNameOfIfaceAndNamespace(parser.Name, out nameSpace);
            // An interface name stops generation with null instead of a module, even when the
            // caller passed one in.
            if (@this.IsInterfaceName(typeName))
                return null;

            // nameSpace is completed in place before the namespace is looked up or created.
            FullyQualify(@this, typeName, ref nameSpace);
            IGenNamespace ns;
            // genModule is passed by reference and may be set here, which is why the method
            // returns that variable rather than relying on its argument.
            Shared.CreateModuleAndNamespaceLazily(@this, parser, nameSpace, ref genModule, out ns);

            foreach (var enumDef in parser.Enums)
            {
                var genEnum = @this.CreateEnum(ns, enumDef);
                foreach (var member in enumDef.Members)
                    genEnum.Add(@this.CreateEnumConstant(member));
                ns.Add(genEnum);
            }

            var language = @this.CurrentLanguage();
            // Each alias pair becomes the alias's native name in ns and the native declaration of
            // its resolved target type in the language read above.
            @this.AddAliases(genModule, true, parser.Aliases.Select(alias => Tuple.Create(
                @this.GetNativeNameOfType(ns, alias.Item1),
                parser.ResolveType(alias.Item2).ToNativeDecl(language, false, true))));

            // A fresh empty set is handed to each transformation pass, so nothing recorded in it
            // carries over from one definition to the next.
            new TransformationParameters(@this, parser, genModule, new HashSet<string>(), ns, CreateProxyClass, CreateSeralizationMethods)
                .ApplyTranformations();

            return genModule;
        }
    }
}
