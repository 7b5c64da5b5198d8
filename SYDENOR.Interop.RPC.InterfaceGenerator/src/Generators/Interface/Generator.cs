/*
 * Generates the interface code for one parsed definition. It splits the parser's name into an
 * interface name and a namespace, and stops when the backend does not treat that name as an
 * interface. Otherwise it lazily creates the module and namespace, emits a constants class holding
 * the interface and sender GUIDs, and lets InterfaceIterator add the interface members.
 */
namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.Interface {
  using System;
  using Code.Generator.Base.Modules;
  using JetBrains.Annotations;
  using DefinitionParser;
  using Backend;

  [UsedImplicitly]
  internal class Generator : GeneratorBase {
    public Generator(GeneratorImplementation generatorImplementation)
      : base(generatorImplementation) {}


    public override IGenModule Generate([NotNull] IBackend @this, [NotNull] IParser parser, IGenModule genModule) {

      string @namespace;
      string ifaceName = @this.GetNameOfIfaceAndNamespace(parser.Name, out @namespace);

      // Returning null means nothing was generated for this definition; the module passed in is
      // not returned on this path.
      if (!@this.IsInterfaceName(ifaceName)) return null;
      IGenNamespace genNamespace;
      // genModule is passed by ref, so a module created here is the one returned at the end.
      Shared.CreateModuleAndNamespaceLazily(@this, parser, @namespace, ref genModule, out genNamespace);

      var constantClass = @this.GetOrAddConstantClass(genNamespace, ifaceName);
      @this.AddConstants(genNamespace, constantClass, new Guid[] { parser.IfaceGuid, parser.SenderGuid });

      InterfaceIterator.IterateInterfaces(@this, parser, genNamespace, constantClass, ifaceName);

      return genModule;
    }

    public override bool IsADTTransformation { get { return false; } }
  }
}
