/*
 * Identifies a search by id and keywords, with Tuple<Guid, string> as its storage, so equality and
 * hashing compare the id and keywords rather than references. The SearchResult event uses add and
 * remove accessors without locks: each builds the new delegate list and publishes it with
 * Interlocked.CompareExchange, retrying while another thread has changed the field in the
 * meantime. OnSearchResult raises the event from a local copy of the field.
 */
using System;

namespace SYDENOR.Code.Extension.SearchHelper
{
    public class SearchHandle : Tuple<Guid, string>
    {
        private EventHandler<SearchResultsEventArgs> _searchHandler;

        public SearchHandle(Guid id, string keywords) : base(id, keywords)
        {
        }

        public Guid Id
        {
            get { return Item1; }
        }

        public string Keywords
        {
            get { return Item2; }
        }

        #region OnResearchResult

        /// <summary>
        ///   Handles asynchronous messages which arrive during a search operation. Messages like search matches are passed trough this event
        ///   until the search operation terminates.
        /// </summary>
        public event EventHandler<SearchResultsEventArgs> SearchResult
        {
            add
            {
                // Starts from a snapshot; each pass combines value into the snapshot and swaps it
                // in only if the field still holds that snapshot.
                EventHandler<SearchResultsEventArgs> searchHandler = _searchHandler;
                EventHandler<SearchResultsEventArgs> comparand;
                do
                {
                    comparand = searchHandler;
                    EventHandler<SearchResultsEventArgs> combined =
                        (EventHandler<SearchResultsEventArgs>)
                        Delegate.Combine(comparand, value);
                    // CompareExchange returns the field's prior value; if it differs from the
                    // comparand another thread won, and the loop retries with that newer value.
                    searchHandler =
                        System.Threading.Interlocked.CompareExchange(ref _searchHandler, combined, comparand);
                } while (searchHandler != (object)comparand);
            }
            // Mirrors add; removing a handler that was never added leaves the list unchanged, and
            // removing the last one sets the field to null.
            remove
            {
                EventHandler<SearchResultsEventArgs> searchHandler = _searchHandler;
                EventHandler<SearchResultsEventArgs> comparand;
                do
                {
                    comparand = searchHandler;
                    EventHandler<SearchResultsEventArgs> remaining =
                        (EventHandler<SearchResultsEventArgs>)
                        Delegate.Remove(comparand, value);
                    searchHandler =
                        System.Threading.Interlocked.CompareExchange(ref _searchHandler, remaining, comparand);
                } while (searchHandler != (object)comparand);
            }
        }


        /// <summary>
        /// Reading the field once means a concurrent removal cannot turn it null between the check
        /// and the call; handlers run synchronously on the calling thread.
        /// </summary>
        public void OnSearchResult(SearchResultsEventArgs e)
        {
            EventHandler<SearchResultsEventArgs> handler = _searchHandler;
            if (handler != null) handler(this, e);
        }
        #endregion
    }
}
