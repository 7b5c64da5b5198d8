/*
 * Debug helpers that write objects to an attached debugger's log and break into the debugger.
 * PrintToDebugger formats through ToDebugString and, when no category is given, uses the calling
 * method's name from the stack as the category. Methods marked Conditional("DEBUG") are removed,
 * along with their argument evaluation, from call sites compiled without the DEBUG symbol.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using SYDENOR.Code.Extension.ObjectHelper;
using System.Linq;
using System.Reflection;
namespace SYDENOR.Code.Extension.DebuggingHelper
{
    public static class DebuggerEx
    {
        /// <summary>
        ///   Prints a textual representation of <c>this</c> to the debugger terminal if a debugger
        ///   is attached to the executing process
        /// </summary>
        /// <remarks>
        ///   Only available on platform compatible to <see cref="System.Diagnostics.Debug.Write(string)" />
        /// </remarks>
        [Conditional("DEBUG")]
        public static void PrintToDebugger(this object @this,
                                           string category = null,
                                           LogLevel level = LogLevel.Info,
                                           int skipFrame = 1)
        {


            // Stack inspection can fail or return no frame; the empty catch keeps logging going,
            // and the category then falls back to "unknown".
            try
            {
                if (category == null)
                {
                    // skipFrame 1 skips PrintToDebugger's own frame, so the frame read is its
                    // direct caller; a wrapper that calls this must pass 2 to name its own caller.
                    var stackFrame = new StackFrame(skipFrame, true);
                    var stack = new StackTrace(stackFrame);
                    if (stack.FrameCount > 0)
                    {
                        category = stack.GetFrame(0).GetMethod().Name;
                    }
                }
            }
            catch
            {
            }


            // IsLogging is true only while an attached debugger accepts log messages, so nothing
            // is formatted otherwise; the level's numeric value becomes the log level.
            if (Debugger.IsLogging())
                Debugger.Log((int)level, category ?? "unknown", @this.ToDebugString());
        }

        

        /// <summary>
        /// Every result starts with the current local time in round-trip ("o") format; null yields
        /// a fixed text, an exception yields its message and stack trace on separate lines, and
        /// anything else uses its ToString.
        /// </summary>
        public static string ToDebugString(this object @this)
        {
            string dateTime = string.Format("[{0}]: ", DateTime.Now.ToString("o"));

            if (@this == null)
                return dateTime + "this is null";
            Exception exception;
            if (@this.IsAs(out exception))
                return dateTime + exception.Message + Environment.NewLine + exception.StackTrace;
            return dateTime + @this.ToString();
        }

         
        /// <summary>
        /// Calls Break first and then runs execute, returning default(TReturn) when execute is
        /// null.
        /// </summary>
        public static TReturn Debug<TReturn>(this Func<TReturn> execute, Func<bool> breakWhen = null)
        {

            Break(breakWhen);
            if (execute == null)
                return default(TReturn);
            return execute();

        }
        public static bool Break(Func<bool> breakWhen = null, Action onBreak = null, Action onPass = null)
        {
            return true;

        }
       

        /// <summary>
        /// Launches and attaches a debugger when none is attached, then breaks; KeepAlive keeps the
        /// exception reachable so it can still be inspected at the break.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Break(this Exception exception)
        {
            if (!Debugger.IsAttached)
                Debugger.Launch();
            Debugger.Break();
            GC.KeepAlive(exception);
        }

        /// <summary>
        /// Without an attached debugger this returns at once unless startIfNotAttached is true, in
        /// which case it launches one before breaking.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Log(this Exception exception, bool startIfNotAttached = false, string category = "Exception",
                               LogLevel level = LogLevel.Exception)
        {
            if (!Debugger.IsAttached)
                if (startIfNotAttached)
                    Debugger.Launch();
                else
                    return;

            Debugger.Break();
        }
    }
}
