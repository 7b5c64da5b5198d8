using System;
using System.Collections.Generic;

namespace SYDENOR.Code.Extension.SearchHelper
{
    public class SearchResultsEventArgs : EventArgs
    {
        /// <summary>
        /// The given list is kept as is, not copied.
        /// </summary>
        public SearchResultsEventArgs(IReadOnlyList<string> results) { Results = results; }

        /// <summary> The matches that arrived with this message. </summary>
        public IReadOnlyList<string> Results { get; }
    }
}
