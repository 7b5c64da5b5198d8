namespace SYDENOR.Code.Generator.Base.Helper
{
    // imported by ADT/BaseADTMirror.cs; holds nothing
}
