using System;

namespace SYDENOR.Code.Generator.Base.Infrastructure
{
    /// <summary>
    /// Equatable, so two names can be compared directly or used as keys.
    /// </summary>
    public interface IFullyQualifiedName : IEquatable<IFullyQualifiedName>
    {
        /// <summary>
        /// Get the namespace part of a simple type name, may be null or String.Empty.
        /// </summary>
        string Namespace { get; }

        /// <summary>
        /// Get the name part.
        /// </summary>
        string TypeName { get; }

        /// <summary>
        /// Get fully qualified name.
        /// </summary>
        string FullyQualified { get; }

        /// <summary>
        /// Character used between Namespace and TypeName when composing FullyQualified.
        /// </summary>
        char NamespaceSeperator { get; }
    }
}
