/*
 * Base for C# classes and similar types: it builds the text around the type's identifier and
 * leaves the type keyword to subclasses. Declarator joins attributes, access mode, "partial" and
 * the subclass modifiers. PostIdentifier appends the base-type list to what the base class emits
 * after the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
    public abstract class GenADT : BaseADT
    {
        protected GenADT(string id, GenMemberMode mode = default(GenMemberMode), params ITypeTuple[] baseTypes)
            : base(id, "{", "}", mode, null, null, baseTypes)
        {}

        protected override string PostIdentifier
        {
            get
            {
                string generics = "";
                if (Generics != null && Generics.Count > 0)
                {
                    generics = Generics.Aggregate("<", (current, generic) => current + "/* TODO" + generic + "*/");
                    generics += ">";
                }

                // The first base type gets the ": " prefix and each later one gets ", ", so types
                // A and B become ": A, B"; null entries are filtered out beforehand.
                Func<string, ITypeTuple, string> convertBaseType = (current, baseType) => current + (string.IsNullOrEmpty(current) ? ": " : ", ") + baseType.ToCSDecl();

                string baseTypes = BaseTypes != null
                                       ? BaseTypes.Where(t => t != null).Aggregate("", convertBaseType)
                                       : "";
                return generics.AddSpaceIfNotEmpty()
                       + baseTypes.AddSpaceIfNotEmpty() + base.PostIdentifier;
            }
        }

        public override string Declarator
        {
            get
            {
                // Aggregate has no seed, but Modifiers always yields at least three items, so it
                // cannot fail on an empty sequence. Trimming before each append keeps empty
                // modifiers from leaving double spaces.
                return Modifiers().Aggregate((current, modifier) => current.TrimEnd().AddSpaceIfNotEmpty() + modifier);
            }
        }

        private IEnumerable<string> Modifiers()
        {
            yield return GenAttributeHelper.ToCSDecl(Attributes);
            yield return GenMemberModeHelpers.ToCSDecl(MemberMode, null);
            yield return Partial ? "partial" : "";
            foreach (var costum in CostumModifiers())
            {
                yield return costum;
            }
        }

        /// <summary>
        /// Yields the keywords that follow "partial", ending with the type keyword itself; GenClass
        /// yields "abstract" (or empty) and then "class".
        /// </summary>
        protected abstract IEnumerable<string> CostumModifiers();
    }
}
