namespace SYDENOR.Code.Generator.CSharp
{
    using SYDENOR.Code.Generator.Base;
    using SYDENOR.Code.Generator.Base.GenerateSupport;
    using SYDENOR.Code.Generator.Base.Members;
    using SYDENOR.Code.Generator.Base.Methods;

    /// <summary>
    /// A Gettor or Setter GenMethod for a property in csharp or similar languages.
    /// </summary>
    public sealed class GenPropertyGetterOrSetter : GenMethod, IGenPropertyGetterOrSetter
    {

        /// <summary>
        /// Pair for "{ get; private set; }". Neither accessor has a body, so both end with ";", and
        /// the getter with mode None writes no modifier.
        /// </summary>
        public static GenPropertyGetterOrSetter[] CreateAutomaticGetPrivateSet()
        {
            return new[]
                   {
                       new GenPropertyGetterOrSetter(GenPropertyKind.Get),
                       new GenPropertyGetterOrSetter(GenPropertyKind.Set, GenMemberMode.Private)
                   };
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenPropertyGetterOrSetter" /> class.
        /// </summary>
        /// <param name="kind">The kind, must be GenPropertyKind.Get or GenPropertyKind.Setter.</param>
        /// <param name="mode">The property mode.</param>
        ///<param name="body">The body, leave null for interface members.</param>
        public GenPropertyGetterOrSetter(GenPropertyKind kind, GenMemberMode mode = GenMemberMode.None, IGenMultiLine body = null)
            : base(kind.ToString().ToLowerInvariant(), null, mode, null)
        {
            // The identifier is the lowercased kind, "get" or "set". Passing null parameters to
            // the base makes DeclaratorLine write no "()", so the accessor reads "get", not
            // "get()".
            SimpleName = Identifier;
            PropertyKind = kind;
            // Without a body the accessor is written as an auto-property accessor ending in ";".
            if ( body == null )
            {
                InterfaceMethod = true;
                return;
            }
            Add(body);
        }

        public GenPropertyKind PropertyKind { get; set; }
        public string SimpleName { get; set; }

        protected override IGenMultiLine InternalClone()
        {
            // InterfaceMethod is copied explicitly because the constructor sets it only from the
            // body argument, which is not passed here.
            return new GenPropertyGetterOrSetter(PropertyKind, Mode) { InterfaceMethod = InterfaceMethod, SimpleName = SimpleName };
        }

        protected override IGenLine BlockEnd(int indent)
        {
            // A bodiless accessor has no block to close, so no closing brace is written.
            return InterfaceMethod?BaseLine.EmptyNewline:base.BlockEnd(indent);
        }

        #region Base Class Overrides

        public override string ToString()
        {
            return SimpleName;
        }

        #endregion


    }
}
