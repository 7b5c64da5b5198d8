/*
 * Logging contract for the RPC layer. Exceptions or messages, optionally formatted and tagged with
 * an event log entry type, are logged on behalf of a sender, and subscribers receive errors and
 * messages through events.
 */
using System;
using System.Diagnostics;
using JetBrains.Annotations;

namespace SYDENOR.Interop.RPC.Shared.Logging
{
    public interface ILogger
    {
        bool LoggingEnabled { get; set; }
        string LogName { get; }
        void Log(object sender, Exception exception);
        void Log(object sender, string message, EventLogEntryType type = EventLogEntryType.Information);

        [StringFormatMethod("format")]
        // ReSharper disable once InconsistentNaming
        void Log(object sender, string format, params object[] args);

        [StringFormatMethod("format")]
        void Log(object sender, EventLogEntryType type, string format, params object[] args);

        event EventHandler<ExceptionMessage> OnError;
        event EventHandler<LoggingMessage> OnMessage;
    }
}
