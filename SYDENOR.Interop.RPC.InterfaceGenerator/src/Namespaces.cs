// Namespaces that 005 imports but that hold nothing (empty namespaces are not visible across assemblies).
namespace SYDENOR.Code.Generator.Base.MirroringSupport.Builder { }
namespace SYDENOR.Code.Generator.Base.Collections { }
namespace SYDENOR.Code.Generator.Base.Exceptions { }
namespace SYDENOR.Code.Generator.Base.Interfaces { }
namespace SYDENOR.Code.Generator.Base.Metadata { }
namespace SYDENOR.Code.Generator.Base.UnitInfo { }
namespace SYDENOR.Code.Generator.Generators.Base { }
namespace SYDENOR.Code.Extension.RegularExpressionHelper { }
