/*
 * Collects imports in a set, so duplicates by identifier are dropped. It emits one line per import
 * through the subclass's ProcessImport, which sees the whole list, the index and the count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Modules {
    public abstract class BaseImportList : BaseMultiLine, IGenImportList {
        private readonly HashSet<IGenImport> _imports;
        protected abstract IGenImport ProcessImport(IList<IGenImport> imports, int i, int count);

        protected BaseImportList(params IGenImport[] imports) : base(null, false) {
            _imports = new HashSet<IGenImport>(imports);
        }

        public void Add(IGenImport import) {
            _imports.Add(import);
        }

        public override IEnumerable<IGenLine> Lines(int indent) {
            IList<IGenImport> imports = Imports;
            // Imports builds a new array on every call, so it is read once to keep the index and
            // count consistent; the order follows HashSet enumeration, not insertion order.
            return imports.Select((t, i) => ProcessImport(imports, i, imports.Count));
        }

        public IList<IGenImport> Imports {
            get { return _imports.ToArray(); }
        }
    }
}
