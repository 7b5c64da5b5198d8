/*
 * Thin Json.NET wrappers: serialize any object to a JSON string, compact by default, and convert a
 * parsed token to a type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SYDENOR.Code.Extension.ObjectHelper
{
    public static class JSON
    {
        public static string ToJSON(this object @this, Formatting formatting = Formatting.None)
        {
            return JsonConvert.SerializeObject(@this, formatting);
        }

        public static T FromJSON<T>(this JToken @this)
        {
            return @this.ToObject<T>();
        }
    }
}
