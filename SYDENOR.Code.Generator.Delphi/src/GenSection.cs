/*
 * A Delphi code section whose sub-sections are created on demand as further GenSections named
 * after their kind in lower case. Adding an element sends classes, interfaces, enums and interface
 * methods into a nested type section. Adding a single line gathers imports into one shared import
 * list in the uses sub-section.
 */
using System.Linq;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenSection : BaseBlock<IGenMultiLine>
    {
        public GenSection(GenSectionKind kind) : this(kind.ToStableName().ToLowerInvariant(),kind){}

        protected GenSection(string identifier, GenSectionKind kind):
            base(identifier,"", "", kind, 
                k => new GenSection(k)
            )
        {}
        #region Overrides of BaseBlock<IGenMultiLine>

        protected override IGenMultiLine InternalClone()
        {
            return new GenSection(Identifier, Kind.Value);
        }

        public override string Declarator
        {
            get { return ""; }
        }

        #endregion

        public override IGenMultiLine Add(IGenMultiLine obj)
        {
            // Inside a type section such elements are added directly, which ends the forwarding
            // instead of nesting type sections inside each other.
            if(this.Kind != GenSectionKind.Type && 
                (obj is IGenClass || obj is IGenIface || obj is IGenEnum || (obj is IGenMethod && (obj as IGenMethod).InterfaceMethod)))
                this[GenSectionKind.Type].Add(obj);
            else
                base.Add(obj);

            return obj;
        }

        public override void AddSingle(IGenLine obj)
        {
            IGenImport import;
            // Imports are merged into the uses list; any other line is wrapped so it can be stored
            // as a block member.
            if (obj.IsAs(out import))
                AddImport(import, this[GenSectionKind.Uses]);
            else
                Add(new GenBaseLineWrapper(obj));
        }

        #region Helper

        private static void AddImport(IGenImport import, IGenBlock<IGenMultiLine> usesSection)
        {
            // The first import creates the list, and later imports are added to the first member
            // cast to GenImportList, so the uses section is expected to hold only that list.
            if (usesSection.Members.Count() == 0)
                usesSection.Add(new GenImportList(import));
            else
                ((GenImportList)usesSection.Members.First()).Add(import);
        }
        #endregion
    }
}
