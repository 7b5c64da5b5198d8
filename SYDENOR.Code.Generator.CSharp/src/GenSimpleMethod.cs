/*
 * Concrete method with an optional body, plus a destructor built on it. Every constructor funnels
 * into the last overload, which converts parameters to an array for GenMethod's validation and
 * then adds each body part in order.
 */
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
    public class GenSimpleMethod : GenMethod
    {
        /// <summary>
        /// A single body member is wrapped in a one-element array.
        /// </summary>
        public GenSimpleMethod(string name, ITypeTuple returnType, GenMemberMode mode, IGenMultiLine body, params IParameterTuple[] parameters)
            : this(name, returnType, mode, new[] {body}, parameters) { }

        /// <summary>
        /// Passing no body parts leaves the method empty.
        /// </summary>
        public GenSimpleMethod(string name, ITypeTuple returnType, GenMemberMode mode, params IParameterTuple[] parameters)
            : this(name, returnType, mode, (IEnumerable<IGenMultiLine>) null, parameters) { }

        /// <summary>
        /// The enumerable must not be null; ToArray would throw before any method is created.
        /// </summary>
        public GenSimpleMethod(string name, ITypeTuple returnType, GenMemberMode mode, IEnumerable<IParameterTuple> parameters)
            : this(name, returnType, mode, (IEnumerable<IGenMultiLine>) null, parameters.ToArray()) { }

        public GenSimpleMethod(string name, ITypeTuple returnType, GenMemberMode mode, IEnumerable<IGenMultiLine> bodyParts, params IParameterTuple[] parameters)
            : this(name, returnType, mode, bodyParts, (IEnumerable<IParameterTuple>) parameters) { }

        /// <summary>
        /// Calling with no parameters gives an empty array, which prints "()", unlike the null
        /// array used for events.
        /// </summary>
        public GenSimpleMethod(string name, ITypeTuple returnType, GenMemberMode mode, IEnumerable<IGenMultiLine> bodyParts, IEnumerable<IParameterTuple> parameters)
            : base(name, returnType, mode, parameters.ToArray())
        {
            if (bodyParts != null)
            {
                foreach (var bodyPart in bodyParts) Add(bodyPart);
            }
        }

        /// <summary>
        /// Sealing stops subclasses from changing how body parts are added.
        /// </summary>
        public sealed override IGenMultiLine Add(IGenMultiLine obj)
        {
            return base.Add(obj);
        }

        protected override IGenMultiLine InternalClone()
        {
            throw new System.NotImplementedException();
        }
    }

    public class GenSimpleDestructor : GenSimpleMethod
    {
        /// <summary>
        /// "~" is prefixed to the name, and there is no return type, default mode and no
        /// parameters, so the header reads "~Name()".
        /// </summary>
        public GenSimpleDestructor(string name, IGenMultiLine body)
            : base("~" + name, null, default(GenMemberMode), body) { }
    }
}
