/*
 * Represents a JSON RPC call with a method name, an array of parameters and an id. It is built
 * from a JObject or starts empty, and converts back to a JObject.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SYDENOR.Code.Extension;

namespace SYDENOR.Interop.RPC.Shared.JSON
{
    /// <summary>Describes a RPC call</summary>
    public class Request : Base
    {
        public Request(JObject obj)
        {
            // Keys match case-insensitively and unknown ones are ignored. A params value that is
            // not a JSON array throws InvalidCastException, and missing params stay null.
            foreach (var item in obj)
                switch (item.Key.ToLowerInvariant())
                {
                    case "method":
                        Method = (string) item.Value;
                        break;
                    case "params":
                        Parameters = (JArray) item.Value;
                        break;
                    case "id":
                        Id = item.Value;
                        break;
                }
        }

        public Request()
        {
            // A new request starts with an empty parameter list, unlike one parsed from JSON
            // without params.
            Parameters = new JArray();
            Version = "1.*";
        }

        public string Version { get; set; }
        public string Method { get; set; }
        public JArray Parameters { get; set; }

        public static implicit operator JObject(Request request)
        {
            return request.ToJObject();
        }

        public static explicit operator Request(JObject obj)
        {
            return new Request(obj);
        }

        public override JObject ToJObject()
        {
            var ret = new JObject();
            ret["method"] = Method;
            ret["params"] = Parameters;
            ret["id"] = Id;
            return ret;
        }
    }
}
