namespace SYDENOR.Code.Extension.ComputerLanguages
{
    /// <remarks>
    ///   Aliases share one value; the first declared name is the stable name (see EnumEx.ToStableName).
    /// </remarks>
    public enum Language
    {
        CSharp,
        /// <summary>
        /// Alias with the same value as CSharp, so comparisons and switches treat both alike.
        /// </summary>
        CS = CSharp,
        Java,
        JavaScript,
        Mercury,
        Delphi,
        Pascal = Delphi,
    }
}
