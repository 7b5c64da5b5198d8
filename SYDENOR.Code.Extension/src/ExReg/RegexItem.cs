namespace SYDENOR.Code.Extension.ExReg
{
    /// <summary> A piece of a regular expression. </summary>
    public abstract class RegexItem
    {
        protected RegexItem(string pattern) { Pattern = pattern; }

        public string Pattern { get; }

        /// <summary> Whether a quantifier may follow the pattern without grouping it first. </summary>
        public virtual bool CanBeQuantifiedDirectly { get { return true; } }

        public override string ToString() { return Pattern; }
    }
}
