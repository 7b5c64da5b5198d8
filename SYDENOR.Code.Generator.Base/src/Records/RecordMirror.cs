/*
 * Mirror for record types that reads per-language alias extensions. It takes a tag field from the
 * "case name" and "case type" entries and switch-type groups from keys ending in "/switch", and it
 * keeps a list of switch type IDs that is copied on cloning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Records {
    public class RecordMirror : BaseADTMirror, IRecordMirror {
        public const string RecordCaseOfName = "case name";
        public const string RecordCaseOfType = "case type";
        public const string ParentExtensionID = "_parent";
        public const string SwitchTypeSuffix = "/switch";
        private readonly List<string> _switchTypeIDs = new List<string>();
        public RecordMirror(string name) : base(name) {}

        public IList<string> SwitchTypeIDs {
            get { return _switchTypeIDs; }
        }

        public IEnumerable<IGrouping<string, string[]>> ExtractSwichTypes(Language language) {
            // A language without an alias yields no groups.
            var alias = this[language];
            if (alias == null) {
                yield break;
            }
            // The key "_a,b/switch" gives the members ["a","b"]; the groups below then collect the
            // member arrays of all keys that share one value.
            var supported = from extension in alias.Extension
                            where extension.Key.EndsWith(SwitchTypeSuffix)
                            select new {extension, member = extension.Key.TrimStart('_').TrimEnd(SwitchTypeSuffix).Split(',')};

            foreach (var switchValueSelector in supported.GroupBy(i => i.extension.Value, i => i.member)) {
                yield return switchValueSelector;
            }
        }

        public NameTypePair ExtractTagField(Language language) {
            var alias = this[language];
            if (alias == null) {
                return null;
            }
            string name, type;

            alias.Extension.TryGetValue(RecordCaseOfName, out name);
            // The type entry is required, but the name may be missing, which leaves the name null.
            if (!alias.Extension.TryGetValue(RecordCaseOfType, out type)) {
                return null;
            }
            return new NameTypePair(name, type);
        }

        public static string ExtensionSwitchID(string switchType) {
            // Builds the key that ExtractSwichTypes reads; "kind" gives "_kind/switch".
            return string.Format("_{0}/switch", switchType);
        }

        protected override IUserDefinedType CreateCopyInstance() {
            var copy = new RecordMirror(Name);
            // The switch IDs are copied into the clone's own list, so later changes to one list do
            // not affect the other.
            foreach (var switchType in SwitchTypeIDs) {
                copy.SwitchTypeIDs.Add(switchType);
            }
            return copy;
        }
    }
}
