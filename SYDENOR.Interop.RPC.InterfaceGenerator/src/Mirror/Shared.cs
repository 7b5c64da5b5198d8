/*
 * Parses the alias entry of a YAML field definition into a user-defined type. The key must read
 * "alias" followed by a language name, split once on a space or hyphen. Each key and value pair of
 * the nested mapping is set as a property on a new Alias, which is then stored on the type under
 * that language.
 */
namespace SYDENOR.Interop.RPC.InterfaceGenerator.Mirror {
  using System;
  using System.Collections.Generic;
  using Code.Extension.ComputerLanguages;
  using Code.Generator.Base.MirroringSupport;
  using Data.Yaml;
  using JetBrains.Annotations;
  using Code.Extension.ObjectHelper;


  public static class Shared {
    public static bool ParseAlias([NotNull] this IUserDefinedType @this, IMappingEntry fieldDef, bool throwOnError = true) {
      var pair = fieldDef.KeyText();
      string[] parts = pair.Split(new[] { ' ', '-' }, 2, StringSplitOptions.RemoveEmptyEntries);
      // A wrong prefix, or a key with no language part, throws or returns false depending on
      // throwOnError.
      if (parts.Length != 2 || !string.Equals(parts[0], "alias", StringComparison.InvariantCultureIgnoreCase)) {
        if (throwOnError) throw new ArgumentException(string.Format("field definition {0} is illegal!", pair), "fieldDef");
        return false;
      }
      Language lang;
      // Language names match case-insensitively.
      if (!Enum.TryParse(parts[1], true, out lang)) throw new ArgumentException(string.Format("language {0} is not recognized!", parts[1]), "fieldDef");
      var info = new Alias() { Extension = new Dictionary<string, string>() };
      // The entry's value must be a mapping, or this cast fails.
      foreach (IMappingEntry innerKeyVal in (IMapping)fieldDef.Value) {
        ((IPropertyBased<string>)info).PropertySet((innerKeyVal.KeyText()), innerKeyVal.ValueText());
      }
      @this[lang] = info;
      return true;
    }
  }
}
