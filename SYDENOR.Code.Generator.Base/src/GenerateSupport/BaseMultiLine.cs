using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.GenerateSupport
{
    /// <summary>
    /// Subclasses create the clone and copy their own members; this base adds the replacers
    /// afterwards.
    /// </summary>
    public abstract class BaseMultiLine : IGenMultiLine, IIdentifiable, IDeepCloneable<IGenMultiLine>
    {
        #region DeepCloneable methods

        /// <summary>
        /// Gets a list of the keys accompanied with their replacements.
        /// </summary>
        /// <value>To replace.</value>
        public IDictionary<object, string> ToReplace { get; set; }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // Returns the same deep copy as DeepCloneOp.
            return DeepCloneOp();
        }

        /// <summary>
        /// Implements the deep cloning aspect of the <see cref="IDeepCloneable"/> interface.
        /// </summary>
        /// <returns>
        /// A deep clone of the instance this call is invoked on.
        /// </returns>
        public IGenMultiLine DeepCloneOp()
        {
            // The order matters: replacers are added last through the clone's AddReplacer. With
            // this base's dictionary, a key the clone already holds makes Add throw.
            var clone = InternalClone();
            InternalCloneMembers(clone);
            InternalCopyReplacers(clone);
            return clone;
        }

        public bool DeepCloneImmutable
        {
            // Always false.
            get { return false; }
        }

        protected abstract void InternalCloneMembers(IGenMultiLine clone);

        protected abstract IGenMultiLine InternalClone();
        protected void InternalCopyReplacers(IGenMultiLine clone)
        {
            // With no replacers, the clone gets none. Keys are shared, not cloned, so a Regex key
            // is the same object in both.
            if (ToReplace != null)
            {
                foreach (var replacer in ToReplace)
                {
                    clone.AddReplacer(replacer.Key, replacer.Value);
                }
            }
        }

        #endregion

        protected BaseMultiLine(string id, bool isBlock)
        {
            // IsBlock is fixed here, while Identifier can still be set later.
            Identifier = id;
            IsBlock = isBlock;
        }

        /// <summary>
        /// Gets a value indicating whether this instance should generate blank lines around the multi line.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is a block; otherwise, <c>false</c>.
        /// </value>
        public bool IsBlock { get; private set; }

        public string Identifier { get; set; }

        /// <summary>
        /// For testing, etc.
        /// </summary>
        public virtual string ToCode()
        {
            // Callers get NotSupportedException unless a subclass overrides this.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Adds a string that should be replaced with the key <paramref name="index"/> with the specified replacement.
        /// </summary>
        /// <param name="index">The key to identify the occurrences to be replaced.</param>
        /// <param name="toReplace">The replacement being inserted.</param>
        /// <returns>
        /// This instance (chaining calls).
        /// </returns>
        /// <remarks>
        /// <para>
        /// These replacers should be added before a call to one of the other methods is made.
        /// Otherwise, the results are undefined.
        /// </para>
        /// <para>
        /// This method accepts three types of indexes:
        /// <list type="bullet">
        /// <item>
        /// <c>int</c>-based, where the numeric index is prepended with a '$' and is consequently inserted
        /// into the line's content wherever no further digit follows it, by calling
        /// <see cref="M:System.Text.RegularExpressions.Regex.Replace"/>
        /// </item>
        /// <item>
        /// a <see cref="Regex"/> based replacement based on an expression
        /// will be performed by calling the
        /// <see cref="M:System.Text.RegularExpressions.Regex.Replace"/> method.
        /// </item>
        /// <item>
        /// the remaining class of replacements is <see cref="string"/>-based, e.g., passing a GUID,
        /// in which case the respective lines content property is updated with the result of
        /// <see cref="M:System.String.Replace"/> with <paramref name="index"/> being the
        /// string to search for.
        /// </item>
        /// </list>
        /// </para>
        /// </remarks>
        public IGenMultiLine AddReplacer(object index, string toReplace)
        {
            if (ToReplace == null)
            {
                // The dictionary is created on the first replacer.
                ToReplace = new Dictionary<object, string>();
            }
            // With the dictionary made here, a repeated or null key makes Add throw.
            ToReplace.Add(index, toReplace);
            return this;
        }

        public IGenLine Replace(IGenLine line)
        {
            // Lines without content, protected lines, or no replacers leave the line untouched.
            if (ToReplace != null && line.Content != null && !line.IsContentProtected())
            {
                // Replacers run in the dictionary's enumeration order, each on the output of the
                // one before, so one replacement can create text that a later key matches.
                line.Content = ToReplace.Aggregate(line.Content,
                    (current, rep) =>
                    {
                        // Only boxed int keys take the "$" form; a long 1 is matched as the plain
                        // text "1". The evaluator returns the value literally, so "$1" inside it
                        // is not a group reference.
                        if (rep.Key is int)
                        {
                            // int-bases replacement is prepended with a $ (and not followed by a further digit, so $1 leaves $10 alone)
                            return Regex.Replace(current, @"\$" + ((int) rep.Key).ToString("d", null) + @"(?!\d)", m => rep.Value);
                        }
                        // A Regex key treats the value as a replacement pattern, where "$"
                        // sequences are substitutions. Any other key is matched ordinally as its
                        // ToString text.
                        if (rep.Key is Regex)
                        {
                            return ((Regex) rep.Key).Replace(current, rep.Value);
                        }
                        // given a string (e.g., guid)
                        return current.Replace(rep.Key.ToString(), rep.Value);
                    });
            }
            // The same line object is changed in place and returned.
            return line;
        }

        /// <summary>
        /// The base yields no lines; subclasses supply them.
        /// </summary>
        public virtual IEnumerable<IGenLine> Lines(int indent)
        {
            yield break;
        }
    }
}
