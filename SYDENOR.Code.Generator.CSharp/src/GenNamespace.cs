/*
 * C# namespace block that collects imports and type members. Imports always go into one import
 * list kept as the first member, and each added namespace element gets a reference back to this
 * namespace.
 */
using System.Linq;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
    public class GenNamespace : BaseBlock<IGenMultiLine>, IGenNamespace
    {
        public GenNamespace(string id)
            : base(id, "{", "}")
        {
            NamespaceName = id;
        }

        /// <summary>
        /// Set once from the constructor id and returned by ToString.
        /// </summary>
        public string NamespaceName { get; private set; }

        public void Add(IGenImport import)
        {
            // Only the first member is checked. If it is not an import list, a new list is
            // prepended so imports stay at the top of the block.
            var firstImportList = Members.FirstOrDefault() as IGenImportList;
            if (firstImportList == null)
            {
                firstImportList = new GenImportList(import);
                Prepend(firstImportList);
            }
            else
            {
                firstImportList.Add(import);
            }
        }

        public override IGenMultiLine Add(IGenMultiLine obj)
        {
            // Elements that know their namespace are linked to this one before they are stored.
            if (obj is IGenNamespaceElement<IGenMultiLine>)
            {
                (obj as IGenNamespaceElement<IGenMultiLine>).Namespace = this;
            }
            return base.Add(obj);
        }

        public override string Declarator
        {
            get { return "namespace"; }
        }

        protected override IGenMultiLine InternalClone()
        {
            // Only the name is carried over.
            return new GenNamespace(Identifier);
        }

        public static implicit operator GenNamespace(string id)
        {
            return new GenNamespace(id);
        }

        public override string ToString()
        {
            return NamespaceName;
        }
    }
}
