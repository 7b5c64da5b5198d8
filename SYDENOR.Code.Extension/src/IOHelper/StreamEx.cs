/*
 * Adds a Rewind helper that seeks a stream back to its start.
 */
using System.IO;

namespace SYDENOR.Code.Extension.IOHelper
{
    public static class StreamEx
    {
        public static void Rewind(this Stream @this) { @this.Seek(0, SeekOrigin.Begin); }
    }
}
