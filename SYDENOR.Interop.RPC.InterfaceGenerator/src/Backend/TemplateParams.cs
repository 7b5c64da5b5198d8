/*
 * Names the parameters a template takes, from file content to the JSON conversion methods.
 */
namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend
{
    public enum TemplateParams
    {
        FileContent,
        UnitName,
        ClassName,
        SuperObjectUnit,
        GuidClassExUnit,
        FromJsonMethod,
        ToJsonMethod
    }
}
