/*
 * Represents a Delphi unit whose added elements are routed between its interface and
 * implementation sections. Imports go to the interface uses list, and type-like elements go to the
 * interface. Methods that need bodies go to implementation. Static methods also get a header line
 * in the interface type section. Elements that carry a namespace are linked back to this unit when
 * inserted.
 */
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Extension.ObjectHelper;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenNamespace : GenSection,IGenNamespace
    {
        public GenNamespace(string ns) 
            : base(ns, GenSectionKind.Unit)
        {
            this.NamespaceName = ns;
        }

        public override string Declarator
        {
            get { return null; }
        }

        public string NamespaceName
        {
            get; private set;
        }

        public void Add(IGenImport import)
        {
            this[GenSectionKind.Interface].AddSingle(import);
        }

        public override IGenMultiLine Add(IGenMultiLine obj)
        {
            return this.DirectObjectToCorrectSection(obj, (addee, added) => addee.Add(added));
        }

        public override IGenMultiLine Prepend(IGenMultiLine obj)
        {
            return this.DirectObjectToCorrectSection(obj, (addee, added) => addee.Prepend(added));
        }

        private IGenMultiLine DirectObjectToCorrectSection(IGenMultiLine obj, System.Action<IGenBlock<IGenMultiLine>, IGenMultiLine> insertFunc)
        {
            // Linking first lets elements such as classes reach this unit's implementation section
            // when methods are later added to them.
            if (obj.IsAs<IGenNamespaceElement<IGenMultiLine>>(out IGenNamespaceElement<IGenMultiLine> element))
                element.Namespace = this;
            var kind = GenSectionKind.Interface;
            // Interface methods, such as delegate types, stay in the interface section; all other
            // methods need bodies and go to implementation.
            if (obj.IsAs(out IGenMethod method) && !method.InterfaceMethod) 
            {
                if(method.Mode.HasFlag(GenMemberMode.Static)) //static methods have to be declared outside of class declarations
                    insertFunc(this[GenSectionKind.Interface][GenSectionKind.Type], new GenBaseLineWrapper(method.DeclaratorLine(1, true)));
                kind = GenSectionKind.Implementation;
            }
            insertFunc(this[kind], obj);
            return obj;
        }
        public override string ToString()
        {
            return this.NamespaceName;
        }
    }
}
