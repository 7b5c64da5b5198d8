/*
 * Declares parameter pass modes, the read-only parameter contract and the method declaration
 * contract. A declaration holds typed parameters and a return type, and it exposes names for
 * overloads, handlers and return values. AddParameter takes a resolver, so a parameter's type can
 * be resolved when it is added.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System;
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.Methods
{
    /// <summary>
    /// Flags enum: Ref and Out use the low bits, while the optional modes sit in higher bits and
    /// can be combined with them.
    /// </summary>
    [Flags]
    public enum GenPassMode: int
    {
        None = 0,
        Ref = 1,
        Out = 1 << 1,
        Optional = 1 << 10,
        /// <summary>
        /// OptionalWithDefault is 1024 + 2048 = 3072 and OptionalWithValue is 1024 + 4096 = 5120;
        /// both contain the Optional bit, so masking either one with Optional gives a non-zero
        /// result.
        /// </summary>
        OptionalWithDefault = Optional + (1 << 11),
        OptionalWithValue = Optional + (1 << 12),
        /// <summary>
        /// Default and AsIs are aliases of None (0).
        /// </summary>
        Default = None,
        AsIs = None,
    }

    /// <summary>
    /// A parameter carries both a type tuple and direct Mirrored and UserDefined views of its type,
    /// together with its pass mode and optional default value.
    /// </summary>
    public interface IParameterTuple : Extension.ObjectHelper.IDeepCloneable<IParameterTuple>
    {
        // These mirrors are all read-only.
        ITypeTuple Type { get; }
        String Name { get; }

        GenPassMode PassMode { get; }
        Object DefaultValue { get; }

        IGenTypeMirror Mirrored { get; }
        IUserDefinedType UserDefined { get; }
    }

    public interface IDeclaration
    {
        Boolean NeedsSpecificOverloadName { get; set; }

        String OverloadedName { get; }

        String OverloadedHandlerName { get; }

        String OverloadedReturnName { get; }

        String OverloadedReturnHandlerName { get; }

        Guid Guid { get; set; }

        IList<IParameterTuple> Parameters { get; }

        ITypeTuple ReturnType { get; set; }

        IEnumerable<IUserDefinedType> GetUserDefinedTypes { get; }

        /// <summary>
        /// The type resolver is passed in so the parameter's type can be resolved from the data
        /// item when the parameter is added.
        /// </summary>
        void AddParameter(ITypeResolver typeResolver, GenPassMode passMode, object dataItem);
    }
}
