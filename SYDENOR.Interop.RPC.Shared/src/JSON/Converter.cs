using System;
using Newtonsoft.Json.Linq;

namespace SYDENOR.Interop.RPC.Shared.JSON
{
    public static class Converter
    {
        /// <summary>An error reply carrying the serialised <paramref name="exception" /></summary>
        public static Reply NewReply(Exception exception)
        {
            // Error holds the exception as Json.NET serialises it.
            return new Reply {Error = JObject.FromObject(exception)};
        }
    }
}
