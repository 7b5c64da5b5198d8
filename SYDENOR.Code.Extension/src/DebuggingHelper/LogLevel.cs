namespace SYDENOR.Code.Extension.DebuggingHelper
{
    /// <summary> Level passed to <see cref="System.Diagnostics.Debugger.Log"/>. </summary>
    public enum LogLevel
    {
        /// <summary>
        /// Declaration order fixes the numeric values: Info is 0 and Exception is 1.
        /// </summary>
        Info,
        Exception
    }
}
