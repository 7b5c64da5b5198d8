using System.Threading;
using SYDENOR.Code.Extension;

namespace SYDENOR.Interop.RPC.Shared.Infrastructure
{
    /// <summary>
    /// Pairs a wait handle with the value handed back to the waiting caller.
    /// </summary>
    public class WaitData
    {
        /// <summary>
        /// Starts unsignalled, so a waiter blocks until EndWait sets the event.
        /// </summary>
        public WaitData()
            : this(new ManualResetEvent(false), null)
        {}

        public WaitData(ManualResetEvent signal, object returnItem)
        {
            Signal = signal;
            ReturnItem = returnItem;
        }

        /// <summary>Used to indicate that something has been received</summary>
        public ManualResetEvent Signal { get; internal set; }

        /// <summary>Used to send something back to called method</summary>
        public object ReturnItem { get; internal set; }

        /// <summary>Break the wait from the outside</summary>
        /// <param name="returnItem">something to return when we are done</param>
        public void EndWait(object returnItem)
        {
            // ReturnItem is stored before Set, so a woken thread reads the new value. The event
            // stays set for every later wait.
            ReturnItem = returnItem;
            Signal.Set();
        }
    }
}
