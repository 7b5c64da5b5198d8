using SYDENOR.Code.Generator.Base.MirroringSupport;


namespace SYDENOR.Code.Generator.Base.Modules
{
    public static class IGenModuleEx
    {
        /// <summary>
        /// Creates a <see cref="Infrastructure.UnitDesciptor"/> containing the file name and the unit name
        /// of one source unit.
        /// This is especially useful in the Delphi project based genertor, requiring 
        /// the currently generated object as one alone unit.
        /// </summary>
        /// <param name="this">The object to get the information from.</param>
        /// <returns>A new <see cref="Infrastructure.UnitDesciptor"/> with file = filename and unit = identifier.</returns>
        public static Infrastructure.UnitDesciptor ToFileUnitPair(this IGenModule @this)
        {
            // The file part includes the extension and the unit part is the bare identifier, e.g.
            // "Unit1.pas" and "Unit1".
            return new Infrastructure.UnitDesciptor(@this.FileName, @this.Identifier);
        }
    }
}
