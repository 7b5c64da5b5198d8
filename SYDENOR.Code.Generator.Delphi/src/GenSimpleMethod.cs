/*
 * Builds Delphi methods whose bodies go into the Implementation section. The main constructor
 * takes any number of body parts, and the single-body and bodiless overloads funnel into it; the
 * destructor and constructor subclasses pass no return type and change only the Declarator
 * keyword. GenSimpleIfThen renders an if block whose identifier is its condition and whose bodies
 * land in the same section.
 */
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.StructuredStatements;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenSimpleMethod : GenMethod
    {
        public GenSimpleMethod(string name, ITypeTuple returnType, GenMemberMode mode, IEnumerable<IGenMultiLine> bodyParts, params IParameterTuple[] parameters)
            : base(name, returnType, mode, parameters)
        {
            // A null sequence and null entries are both skipped, so no body is added for them; the
            // remaining parts keep their given order.
            if (bodyParts != null)
            {
                foreach (var bodyPart in bodyParts.Where(bodyPart => bodyPart != null))
                {
                    this[GenSectionKind.Implementation].Add(bodyPart);
                }
            }
        }

        public GenSimpleMethod(string name, ITypeTuple returnType, GenMemberMode mode, params IParameterTuple[] parameters)
            : this(name, returnType, mode, (IGenMultiLine)null, parameters)
        {
        }

        public GenSimpleMethod(string name, ITypeTuple returnType, GenMemberMode mode, IGenMultiLine body, params IParameterTuple[] parameters)
            : this(name, returnType, mode, new[] { body }, parameters)
        {
        }


        protected override IGenMultiLine InternalClone()
        {
            throw new System.NotImplementedException();
        }
    }

    public class GenSimpleDestructor : GenSimpleMethod
    {
        public GenSimpleDestructor(string name, GenMemberMode mode, IGenMultiLine body)
            : base(name, null, mode, body)
        {
        }

        public override string Declarator
        {
            get { return "destructor"; }
        }
    }

    public class GenSimpleConstructor : GenSimpleMethod
    {
        public GenSimpleConstructor(string name, GenMemberMode mode, IGenMultiLine body, params ParameterTuple[] parameters)
            : base(name, null, mode, body, parameters)
        {
        }

        public override string Declarator
        {
            get { return "constructor"; }
        }
    }

    public partial class GenSimpleIfThen : BaseBlock<IGenMultiLine>, IGenConditional
    {
        public GenSimpleIfThen(string condition, IGenMultiLine body = null, bool hasMore = false)
            : this(condition, hasMore, new [] { body } )
        {
            
        }

        public GenSimpleIfThen(string condition, params IGenMultiLine[] bodyParts)
            : this(condition, false, bodyParts)
        {
            
        }

        public sealed override IGenMultiLine Add(IGenMultiLine body)
        {
            return body == null ? null : this[GenSectionKind.Implementation].Add(body);
        }

        /// <summary>
        /// The condition text is stored as the identifier.
        /// </summary>
        public string Condition { get { return this.Identifier; } }

        protected override IGenMultiLine InternalClone()
        {
            throw new System.NotImplementedException();
        }

        public override string Declarator
        {
            get { return "if"; }
        }
    }
}
