/*
 * Console logger that also raises events. Exceptions go to standard error and OnError; text
 * messages go to standard output and OnMessage. The format overloads build the text with
 * string.Format and pass it to the text overload, with type Information unless given.
 * LoggingEnabled starts true; when false, every call returns before writing or raising anything.
 */
using System;
using System.Diagnostics;

namespace SYDENOR.Interop.RPC.Shared.Logging
{
    /// <summary>Writes to the console and raises <see cref="OnMessage" /> / <see cref="OnError" /></summary>
    public class ConsoleLogging : ILogger
    {
        public ConsoleLogging()
        {
            LoggingEnabled = true;
        }

        public bool LoggingEnabled { get; set; }

        public string LogName
        {
            get { return AppDomain.CurrentDomain.FriendlyName; }
        }

        public void Log(object sender, Exception exception)
        {
            if (!LoggingEnabled)
                return;
            Console.Error.WriteLine("{0}: {1}", sender, exception);
            // The handler is copied to a local so that a subscriber removed on another thread
            // between the check and the call cannot cause a null call.
            var handler = OnError;
            if (handler != null)
                handler(sender, new ExceptionMessage(exception));
        }

        public void Log(object sender, string message, EventLogEntryType type = EventLogEntryType.Information)
        {
            if (!LoggingEnabled)
                return;
            Console.WriteLine("{0} [{1}] {2}", sender, type, message);
            var handler = OnMessage;
            if (handler != null)
                handler(sender, new LoggingMessage(message, type));
        }

        public void Log(object sender, string format, params object[] args)
        {
            Log(sender, EventLogEntryType.Information, format, args);
        }

        public void Log(object sender, EventLogEntryType type, string format, params object[] args)
        {
            Log(sender, string.Format(format, args), type);
        }

        public event EventHandler<ExceptionMessage> OnError;
        public event EventHandler<LoggingMessage> OnMessage;
    }
}
