/*
 * Helpers that add the using directives that generated code needs. AddReferencedModules turns the
 * result of GetUnitsToImport into usings on the module's namespace. GetUnitsToImport collects the
 * units needed by the user-defined types found in method declarations and by the parser's own
 * user-defined types. It also adds one unit per referenced interface other than the parser itself,
 * and deduplicates everything in a HashSet.
 */
namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators {
  using System.Collections.Generic;
  using Code.Extension;
  using Code.Extension.CollectionsHelper;
  using Code.Generator.Base.Infrastructure;
  using Code.Generator.Base.MirroringSupport;
  using Code.Generator.Base.Modules;
  using JetBrains.Annotations;
  using Interop.RPC.Shared;
  using System.Linq;
  using Backend;
  using DefinitionParser;
  using Code.Extension.ObjectHelper;

  public static class Reference {

    public static void AddStandardEnumUsings([NotNull] this IBackend @this, [NotNull] IGenNamespace genNamespace) {
      @this.AddEnumUsings<RPCExportTarget>(genNamespace);
      @this.AddEnumUsings<GuidIndex>(genNamespace);
      @this.AddEnumUsings<RPCMode>(genNamespace);
    }

    public static void AddReferencedModules([NotNull] this IBackend @this, [NotNull] IParser parser, IGenModule module) {
      // The units are gathered once; entries whose Unit is null are skipped below.
      var unitsToImport = @this.GetUnitsToImport(parser).ToList();
      var unitNames = from unitToImport in unitsToImport
                           let unit = unitToImport.Unit
                           where unit != null
                           select unit;
      foreach (var unitName in unitNames) {
        @this.AddUsing(module.Namespace, unitName,true);
      }
    }

    [NotNull]
    [ItemNotNull]
    public static IEnumerable<UnitDesciptor> GetUnitsToImport([NotNull] this IBackend @this, [NotNull] DefinitionParser.IParser parser) {
      // Each method table entry holds several declarations, and each declaration gives a
      // collection of user-defined types, so this is a sequence of sequences that is flattened
      // together with parser.UserDefinedTypes.
      var declarationTypes = from declarations in parser.IfaceMethodTable
        from declaration in declarations.Value
        select declaration.GetUserDefinedTypes;
      var units = new HashSet<UnitDesciptor>();
      // Each type is paired with the units it needs for the backend's current language; only the
      // units are used afterwards.
      var userDefinedTypesFromSet  = from userDefinedType in declarationTypes.FlattenAndConcat(parser.UserDefinedTypes)
        let t= new { userDefinedType ,units = userDefinedType.UnitsToImport(@this.CurrentLanguage())}
        select new  { userDefinedType=t.userDefinedType, units=t.units };
      var unitsFromReferencedInterfaces = from referencedParser in parser.ReferencedParsers.Values
        where referencedParser != parser
        select new UnitDesciptor(@this.GetFullyQualified(referencedParser.Name));
      
      // The HashSet drops duplicates when several types or references need the same unit.
      units.UnionWith(unitsFromReferencedInterfaces);
      foreach (var pair in userDefinedTypesFromSet) {
        units.UnionWith(pair.units);
      }

      return units;
    }
  }
}
