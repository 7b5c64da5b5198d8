/*
 * Event data for a logged exception, set once in the constructor.
 */
using System;

namespace SYDENOR.Interop.RPC.Shared.Logging
{
    public class ExceptionMessage : EventArgs
    {
        public ExceptionMessage(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }
}
