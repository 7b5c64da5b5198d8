using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.GenerateSupport
{
    /// <summary>
    /// Lines are identifiable and deep-cloneable, so blocks holding them can be copied without
    /// sharing line objects.
    /// </summary>
    public interface IGenLine : SYDENOR.Code.Extension.ObjectHelper.IDeepCloneable<IGenLine>, IIdentifiable
    {
        /// <summary>
        /// The left part of the line.
        /// </summary>
        string Content { get; set; }

        /// <summary>
        /// The end of the line. If left empty this would be just the end
        /// of line character for a platform specific system, while being empty
        /// will allow for better content of statements etc.
        /// </summary>
        string EOL { get; set; }

        /// <summary>
        /// The number of tabs in front of the line.
        /// </summary>
        int Indent { get; set; }

        /// <summary>
        /// True if toReplace is set containing a ~{}~ to place in the content.
        /// </summary>
        bool IsContentProtected();

        /// <summary>
        /// Process an automatic indentation to the line after it was set up with tabs.
        /// </summary>
        string ReplaceIndentation();

        /// <summary>
        /// Takes the current indent level and returns an int, so the level can be threaded through
        /// successive lines.
        /// </summary>
        int AutoIndent(int indent);
    }
}
