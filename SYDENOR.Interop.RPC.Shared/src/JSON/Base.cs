/*
 * Shared Id and JSON text output of the message types; subclasses only build the JObject, which
 * ToJSON serialises with Json.NET.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SYDENOR.Interop.RPC.Shared.JSON
{
    /// <summary>Common part of <see cref="Request" /> and <see cref="Reply" /></summary>
    public abstract class Base : IMessage
    {
        public JToken Id { get; set; }

        public string ToJSON(Formatting formatting = Formatting.None, JsonSerializerSettings settings = null)
        {
            return JsonConvert.SerializeObject(ToJObject(), formatting, settings);
        }

        public abstract JObject ToJObject();
    }
}
