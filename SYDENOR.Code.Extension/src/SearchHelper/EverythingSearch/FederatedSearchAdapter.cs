/*
 * Holds a group of SearchAdapter instances passed at construction, keeping the given array as it
 * is, without copying it.
 */
using System.Windows.Forms;
using Microsoft.Win32;

using SYDENOR.Code.Extension.SearchHelper.EverythingSearch;

namespace SYDENOR.Code.Extension.SearchHelper.EverythingSearch
{
    public class FederatedSearchAdapter
    {
        private readonly SearchAdapter[] _adapters;

        public FederatedSearchAdapter(params SearchAdapter[] adapters)
        {
            _adapters = adapters;
        }
    }
}
