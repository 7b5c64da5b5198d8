/*
 * Abstract base for a method declaration, holding the capitalised method name, a mutable parameter
 * list, a return type and a new Guid per instance. Derived classes define OverloadedName and how
 * AddParameter turns a raw parameter into an entry in Parameters. The handler and return names are
 * built on top of OverloadedName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Extension.StringHelper;

namespace SYDENOR.Code.Generator.Base.Methods
{
    public abstract class DeclarationBase : IDeclaration
    {
        #region Ctor

        protected DeclarationBase(string method, ITypeTuple defaultReturnType)
        {
            ReturnType = defaultReturnType;
            Parameters = new List<IParameterTuple>();
            Guid = Guid.NewGuid();

            Method = method.FirstToUpper();
        }

        #endregion

        #region Privates

        protected static string MirrorToName(string mirror)
        {
            // The evaluators drop "System." matches, capitalise each dot-separated segment while
            // dropping its dot, and turn any bracketed text into "Array".
            return mirror.RecursiveReplace(
                RegexHelper.CreateRegexEvaluator("System.", _ => ""),
                RegexHelper.CreateRegexEvaluator(@"([^.]+)\.?", m => m.Groups[1].Value.Capitalize()),
                RegexHelper.CreateRegexEvaluator(@"\[[^]]*\]", _ => "Array"));
        }

        protected string Method { get; private set; }

        #endregion

        public abstract string OverloadedName { get; }

        public bool NeedsSpecificOverloadName { get; set; }

        public string OverloadedHandlerName
        {
            // The name is OverloadedName plus a suffix; for an OverloadedName of "Read", this
            // gives "ReadHandler", the return name "ReadReturn" and the return handler name
            // "ReadReturnHandler".
            get { return OverloadedName + "Handler"; }
        }

        public string OverloadedReturnName
        {
            get { return OverloadedName + "Return"; }
        }

        public string OverloadedReturnHandlerName
        {
            get { return OverloadedReturnName + "Handler"; }
        }

        public Guid Guid { get; set; }

        public IList<IParameterTuple> Parameters { get; private set; }

        public ITypeTuple ReturnType { get; set; }

        /// <summary>
        /// Retrieves the enumerable list of user defined types used for the declaration.
        /// </summary>
        public IEnumerable<IUserDefinedType> GetUserDefinedTypes
        {
            get
            {
                // Takes the non-null UserDefined entries from the parameters; the anonymous pair
                // adds nothing beyond this.
                var combo = Parameters.Select(
                    parameter =>
                    new
                        {
                            parameter,
                            udt = parameter.UserDefined
                        }).Where(i => i.udt != null).Select(i => i.udt);

                // Union drops duplicates using the types' Equals and GetHashCode. ReturnType must
                // not be null here, because its UserDefined is read directly.
                return combo.Union(new[] { ReturnType.UserDefined }.Where(udt => udt != null));
            }
        }

        public abstract void AddParameter(ITypeResolver parser, GenPassMode callType, object param);

        public override string ToString()
        {
            // no proper stack exists for the time being, therefore nofify name and parameter count
            return Method + "/" + Parameters.Count;
        }
    }
}
