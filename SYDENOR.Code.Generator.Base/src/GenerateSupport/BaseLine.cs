using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.StringHelper;
using System;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System.Text;

namespace SYDENOR.Code.Generator.Base.GenerateSupport
{
    /// <summary>
    /// Defines the base class for single lines
    /// </summary>
    public class BaseLine : IGenLine, IIdentifiable, IDeepCloneable<IGenLine>
    {
        /// <summary>
        /// Content indent in <see cref="IGenLine.Content"/>: Indent zero times, produce newline
        /// </summary>
        public const string InlineIndentSame = "\v";
        /// <summary>
        /// Content indent in <see cref="IGenLine.Content"/>: Indent every following line an additional time
        /// </summary>
        public const string InlineIndentMore = "\f";
        /// <summary>
        /// Renders as an empty string, because both the content and the end-of-line text are empty.
        /// </summary>
        public static readonly IGenLine EmptyNewline = new BaseLine(0, "", "");

        public BaseLine(int indent, string content, string eol = ";")
        {
            EOL = eol;
            Indent = indent;
            Content = content;
        }

        #region DeepCloneable methods

        public object Clone()
        {
            return DeepCloneOp();
        }

        public IGenLine DeepCloneOp()
        {
            return new BaseLine(Indent, Content, EOL);
        }

        public bool DeepCloneImmutable
        {
            get { return false; }
        }

        #endregion

        public int Indent { get; set; }

        /// <summary>
        /// Checks whether the current content should be protected from
        /// modification during <see cref="Replace"/>.
        /// </summary>
        /// <returns>
        /// Always returns false for this type. Descendents may, however,
        /// implement custom checks.
        /// </returns>
        public virtual bool IsContentProtected()
        {
            return false;
        }

        public string Content { get; set; }

        public string EOL { get; set; }

        /// <summary>
        /// Replaces all occurences of indentation characters with a corresponding indentation
        /// </summary>
        public string ReplaceIndentation()
        {
            var s = ConstructString();
            // Null content gives null here, where ToString throws. The order of the two
            // replacements matters: each "\f" first becomes "\v\t", so the second pass expands it
            // too. With indent 2 and EOL ";", content "a\fb" gives "\t\ta", a newline, then
            // "\t\t\tb;".
            return s == null ? null : 
                s.Replace(InlineIndentMore, InlineIndentSame + "\t").Replace(InlineIndentSame, Environment.NewLine + IndentString);
        }

        /// <summary>
        /// If the current line's indent is negative, perform auto inclusion and assign <c><paramref name="indent"/>+1</c> to it.
        /// </summary>
        /// <param name="indent">The zero-based indentation depth</param>
        /// <returns>The indent level of the current line after auto inclusion, else the preset indent level</returns>
        public int AutoIndent(int indent)
        {
            // A negative indent marks auto mode. It is resolved once, and later calls return the
            // stored value whatever indent they pass.
            if (Indent < 0)
            {
                Indent = indent + 1; // auto inclusion mode -> ignore passed indent
            }
            return Indent;
        }


        public override string ToString()
        {
            var s = ConstructString();
            if (s == null)
            {
                // ToString never returns null. Callers that accept null content must use
                // ConstructString or ReplaceIndentation.
                throw new NullReferenceException("Content is null!");
            }
            return s;
        }

        protected virtual string ConstructString()
        {
            if (Content == null)
            {
                return null;
            }
            // The capacity is only a hint: one char per tab, plus the content and one char for a
            // typical EOL.
            var sb = new StringBuilder(Indent + Content.Length + 1);

            sb.Append(IndentString).Append(Content).Append(EOL ?? "");

            return sb.ToString();
        }
        private string IndentString
        {
            get
            {
                // An unresolved negative indent produces no tabs.
                return Indent <= 0 ? "" : "\t".Repeat(Indent);
            }
        }


        public virtual string Identifier
        {
            get
            {
                // Plain lines have no identifier; only descendants that override this member
                // support it.
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }
    }
}
