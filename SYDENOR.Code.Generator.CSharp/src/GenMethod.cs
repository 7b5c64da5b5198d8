/*
 * Base for all C# method-like members: it validates parameters, then renders the declaration line
 * from attributes, mode, return type, name, parameter list and optional constraint text.
 * ConvertParameters can produce either a typed declaration list or an untyped argument list.
 * Subclasses pick the line ending through InterfaceMethod and can add constraints through
 * ConstraintDeclaration.
 */
using System;
using System.Linq;
using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
    public abstract class GenMethod : BaseMethod
    {
        protected GenMethod(string name, ITypeTuple returnType = null, GenMemberMode mode = GenMemberMode.Public, params IParameterTuple[] parameters)
            : base(name, "{", "}", returnType, mode, null, null, parameters)
        {
            // A null array is allowed and later marks a declaration with no parameter list. Null
            // entries are skipped, but any entry lacking a type or a name throws.
            if (parameters == null) return;
            var error = parameters.Where(parameter => parameter != null).Where(parameter => parameter.Mirrored == null || parameter.Name == null).FirstOrDefault();
            if (error != null) throw new ArgumentException("parameter " + error + " contains null", "parameters");
        }

        public override string Declarator
        {
            // Declaration text is built in DeclaratorLine instead, so reading this property
            // throws.
            get { throw new NotSupportedException(); }
        }

        public override IGenLine DeclaratorLine(int indent, bool _ = false)
        {
            string decl = GenAttributeHelper.ToCSDecl(Attributes);
            decl += GenMemberModeHelpers.ToCSDecl(Mode, null)
                           .AddSpaceIfNotEmpty()
                    + (ReturnType == null ? "" : ReturnType.ToCSDecl())
                          .AddSpaceIfNotEmpty() + Identifier;
            // When Parameters is null, as for events, no parentheses are appended.
            if (!IsDelegateDeclaration) decl = ConvertParameters(decl);
            var constraints = ConstraintDeclaration;
            if (!string.IsNullOrEmpty(constraints))
                decl += " : " + constraints;
            // Interface methods and events end in ";", while other methods open a body with " {".
            return new BaseLine(indent, decl, InterfaceMethod ? ";" : " {");
        }

        protected string ConvertParameters(string content = "")
        {
            bool isDecl = !string.IsNullOrEmpty(content);
            // A non-empty prefix means a declaration, so types and defaults are written, as in
            // "Foo(int a, string b)". Called with no prefix, the same parameters give an argument
            // list such as "(a, b)".
            return Parameters.Where(p => p != null).Aggregate(content + "(", (current, p) => ConvertParameter(current, p, isDecl)) + ")";
        }

        private static string ConvertParameter(string current, IParameterTuple parameter, bool isDecl)
        {
            // The first parameter is detected by the text so far ending in "(", which decides
            // whether ", " is inserted.
            var isFirstParameter = current.Trim().EndsWith("(");
            GenPassMode pm = parameter.PassMode;
            // Any pass mode carrying the Optional flag emits no keyword; optional parameters are
            // instead marked by the default clause added below.
            GenPassMode effective = pm.HasFlag(GenPassMode.Optional) ? GenPassMode.None : parameter.PassMode;
            var typename = parameter.Mirrored.ToCSDecl();
            string result = current
                            + (isFirstParameter ? "" : ", ")
                            + GenMemberModeHelpers.ToCSDecl(effective)
                                                  .AddSpaceIfNotEmpty()
                            + (isDecl ? typename + " " : "")
                            + parameter.Name;
            if (isDecl)
            {
                if (pm == GenPassMode.OptionalWithDefault)
                {
                    // For example, an int parameter x becomes "int x = default(int)".
                    result += " = default(" + typename + ")";
                }

                if (pm == GenPassMode.OptionalWithValue)
                {
                    result += " = " + parameter.DefaultValue.ToLiteral();
                }
            }
            return result;
        }

        /// <summary>
        /// A non-empty value is appended after " : " on the declaration line.
        /// </summary>
        protected virtual string ConstraintDeclaration
        {
            get { return null; }
        }

        private bool IsDelegateDeclaration
        {
            get { return Parameters == null; }
        }
    }
}
