/*
 * Declares the JSON RPC message contract, serialisable to text or to a JObject with a request id,
 * and protocol flags whose compression modes include their prerequisite bits.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SYDENOR.Interop.RPC.Shared.JSON
{
    [Flags]
    public enum ProtocolType
    {
        Invalid                     = 0x00,
        RPC                         = 0x01,
        Routing                     = 0x02,
        UsesCompression             = 0x00010000,
        Utf8Compression             = 0x00020000 | UsesCompression,
        /// <summary>
        /// Carries all three compression bits: 0x40000 | 0x10000 | 0x30000 = 0x70000, so a
        /// UsesCompression test matches it.
        /// </summary>
        DeflateUtf8                 = 0x00040000 | UsesCompression | Utf8Compression,
    }

    public interface IMessage
    {
        string ToJSON(Formatting formatting = Formatting.None, JsonSerializerSettings settings = null);

        /// <summary>Used by JSON RPC to identify a request</summary>
        JToken Id { get; }

        JObject ToJObject();
    }
}
