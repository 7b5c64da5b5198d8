/*
 * Record mirror contract that adds switch type identifiers, grouped extraction of variant types,
 * and extraction of the tag field for a given language.
 */
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace SYDENOR.Code.Generator.Base.Records
{
    /// <summary>
    /// The attribute marks this interface as a mirror interface with the Partial JSON RTTI support
    /// level.
    /// </summary>
    [MirrorInterfaceFor(JSONRttiSupportLevel.Partial)]
    public interface IRecordMirror : IADTMirror
    {
        IList<string> SwitchTypeIDs { get; }

        IEnumerable<IGrouping<string, string[]>> ExtractSwichTypes(Language language);

        NameTypePair ExtractTagField(Language language);
    }
}
