// ReSharper disable once CheckNamespace
namespace SYDENOR.Code.Extension.Attribute
{
    // imported by RPCExport.cs and RPCMethod.cs; nothing of it is used there
}
