/*
 * Lets a TemplateParams value be quoted like a string, using its ToString text and the "{{" prefix
 * by default.
 */
namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend {
  using Code.Extension.StringHelper;

  public static class TemplateParamsEx {
    public const string TemplatePrefix = "{{";

    public static string Quote(this TemplateParams @this, string prefix = TemplatePrefix) {
      return @this.ToString().Quote(prefix);
    }

  }
}
