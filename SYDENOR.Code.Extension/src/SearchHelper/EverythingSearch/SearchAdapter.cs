namespace SYDENOR.Code.Extension.SearchHelper.EverythingSearch
{
    /// <summary> Base of the search back ends a <see cref="FederatedSearchAdapter"/> combines. </summary>
    public abstract class SearchAdapter
    {
    }
}
