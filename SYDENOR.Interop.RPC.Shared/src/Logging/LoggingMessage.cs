/*
 * Event data for a logged message: the text and its event log entry type, both fixed at
 * construction.
 */
using System;
using System.Diagnostics;

namespace SYDENOR.Interop.RPC.Shared.Logging
{
    public class LoggingMessage : EventArgs
    {
        public LoggingMessage(string message, EventLogEntryType type)
        {
            Message = message;
            EntryType = type;
        }

        public string Message { get; private set; }
        public EventLogEntryType EntryType { get; private set; }
    }
}
