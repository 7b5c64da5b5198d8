namespace SYDENOR.Code.Extension.EnumHelper
{
    /// <summary>
    ///   An implementation selected by an enum value; see <see cref="IExtensibleEnumEx{TEnum,TImplementation}"/>.
    /// </summary>
    public interface IExtensibleEnum<TEnum>
    {
        /// <summary>The enum value this implementation was created for.</summary>
        TEnum InitializedFrom { get; }

        /// <summary>Whether one instance may serve every request.</summary>
        bool IsCachable { get; }
    }
}
