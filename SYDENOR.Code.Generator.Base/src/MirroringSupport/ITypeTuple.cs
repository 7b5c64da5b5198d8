/*
 * Contract for a resolved type that may be backed by a .NET type, a mirror or a user-defined type,
 * and that can give its element type and fully qualified name.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using System;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public interface ITypeTuple : IIdentifiable, INativeDeclarable, ICloneable, IEquatable<ITypeTuple>
    {
        // These mirrors are all read-only.
        Type DotNet { get; }
        IGenTypeMirror Mirrored { get; }
        IUserDefinedType UserDefined { get; }
        ITypeTuple DeepElementType { get; }

        bool TryToDotNetType(out Type dotNetType);

        String GetFullQualifiedName();
    }
}
