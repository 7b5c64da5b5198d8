using System.Collections.Generic;
using System.Reflection;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    /// <summary>
    /// Represents a user defined type (in the echosystem of the targeted computer language).
    /// </summary>
    public abstract class UserDefinedType : IUserDefinedType, IDeepCloneable<IUserDefinedType>
    {
        /// <summary>
        /// Holds at most one alias per language; setting the same language again replaces the
        /// earlier alias.
        /// </summary>
        private readonly Dictionary<Language, IAlias> _aliases =
         new Dictionary<Language, IAlias>();

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; protected set; }

        // indexer looks evil at first glance, but it is in fact the right thing for the job
        /// <summary>
        /// Gets the <see cref="IAlias"/> with the specified language.
        /// </summary>
        /// <param name="language">The <see cref="Language"/> to get the <see cref="IAlias"/> for.</param>
        /// <returns>The <see cref="IAlias"/> for the specified language.</returns>
        public IAlias this[Language language]
        {
            get
            {
                IAlias res; // default null
                // TryGetValue leaves res null for a language without an alias, so the getter
                // returns null instead of throwing.
                _aliases.TryGetValue(language, out res);
                return res;
            }
            // Assigning null stores a null entry rather than removing the key, and Aliases still
            // yields that entry.
            set { _aliases[language] = value; }
        }

        /// <summary>
        /// Gets the aliases.
        /// </summary>
        /// <value>The aliases.</value>
        public IEnumerable<KeyValuePair<Language, IAlias>> Aliases
        {
            // Returns the dictionary itself, not a snapshot, so later indexer writes show up in an
            // ongoing enumeration.
            get { return _aliases; }
        }

        /// <summary>
        /// Gets a list of required units in the target programming language.
        /// </summary>
        /// <param name="language">The target language.</param>
        /// <param name="defaultResolver">The default resolver.</param>
        /// <returns>A list of required units (or -files) in the target language.</returns>
        public ISet<UnitDesciptor> UnitsToImport(Language language, FileResolver defaultResolver = null)
        {
            var udtIdentity = this[language];

            var res = new HashSet<UnitDesciptor>();
            // An alias with no unit adds nothing, even if it names a file or assembly.
            if (udtIdentity != null && !string.IsNullOrEmpty(udtIdentity.Unit))
            {
                res.Add(new UnitDesciptor(udtIdentity.File, udtIdentity.Unit, udtIdentity.Assembly, false));
            }
            if (defaultResolver != null)
            {
                // The set merges the resolver's units with the alias unit, dropping descriptors
                // that UnitDesciptor's equality treats as the same.
                res.UnionWith(defaultResolver(this));
            }
            return res;
        }

        /// <summary>
        /// Factory method used by <see cref="DeepCloneOp"/>
        /// </summary>
        /// <returns>An instance for the copy without any other properties set</returns>
        protected abstract IUserDefinedType CreateCopyInstance();

        /// <summary>
        /// Hook called by <see cref="DeepCloneOp"/> after the type-specific properties are cloned.
        /// </summary>
        protected abstract void CopyMembers(IUserDefinedType clone);

        /// <summary>
        /// Implements the deep cloning aspect of the <see cref="IDeepCloneable"/> interface.
        /// </summary>
        /// <returns>
        /// A deep clone of the instance this call is invoked on.
        /// </returns>
        public IUserDefinedType DeepCloneOp()
        {
            // Order matters: the subclass creates the bare copy, aliases are copied onto it, and
            // only then does CopyMembers run, so CopyMembers already sees the cloned aliases.
            var copy = CreateCopyInstance();
            foreach (var alias in Aliases)
            {
                copy[alias.Key] = alias.Value.CopyIfNotNull();
            }
            CopyMembers(copy);
            return copy;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is deeply or virtually immutable.
        /// </summary>
        /// <value><c>true</c> if this instance is (virtually) immutable; otherwise, <c>false</c>.</value>
        public bool DeepCloneImmutable
        {
            // Always false, so every deep clone builds a new instance instead of reusing this one.
            get { return false; }
        }
    }
}
