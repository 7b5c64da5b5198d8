namespace SYDENOR.Code.Extension.EnvironmentHelper
{
    // imported by Modules/BaseModule.cs; holds nothing
}
