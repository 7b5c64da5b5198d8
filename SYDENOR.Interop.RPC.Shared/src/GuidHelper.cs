/*
 * Helpers for the six-slot Guid arrays that address an RPC call, one slot per GuidIndex value.
 * They cover allocation, slot writes, validation, and conversion to and from JSON, either as an
 * array of six strings or as one Base64 string.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json.Linq;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.BusinessHelper;

namespace SYDENOR.Interop.RPC.Shared
{
    public static class GuidHelper
    {
        /// <summary>
        /// Six slots: CallerID at 0 through MessageID at 5.
        /// </summary>
        public const int Count = 6;
        private static bool IsValid(this ICollection<Guid> @this)
        {
            return null != @this && Count == @this.Count;
        }

        public static string GetUnpackerName(this Guid guid)
        {
            // Builds the name of the handler method that Reflexion binds for a method Guid, with
            // dashes turned into underscores.
            return "unpack_" + guid.ToAlphaNumString().Replace('-', '_');
        }

        [NotNull]
        public static Guid[] New()
        {
            return new Guid[Count];
        }

        public static JToken ToJSONObject(this IList<Guid> guids,
            GuidArrayRepresenation represenation = GuidArrayRepresenation.JArray)
        {
            if (null == guids)
                throw new ArgumentNullException("guids");

            switch (represenation)
            {
                case GuidArrayRepresenation.JArray:
                    var jarr = new JArray();
                    // Reads exactly the first six entries: a shorter list fails while indexing,
                    // and a longer list is truncated.
                    for (int i = 0; i < Count; i++)
                        jarr.Add(guids[i].ToString());
                    return jarr;
                default:
                    throw new NotImplementedException(represenation + " is not yet supported!");
            }
        }

        /// <summary>
        /// Fills and returns the given array, so GuidHelper.New().FromJSON(token) chains.
        /// </summary>
        public static Guid[] FromJSON(this Guid[] guids, JToken token)
        {
            if (null == guids)
                throw new ArgumentNullException("guids");
            if (token is JArray)
                for (int i = 0; i < Count; i++)
                    guids[i] = new Guid(token[i].Value<string>());
            else
            {
                string arraycoded = token.Value<string>();
                int indexOfEq = arraycoded.IndexOf('=');
                // Decodes only when an '=' occurs past the first character; otherwise the array is
                // returned unchanged. Each Guid occupies 24 characters, so slot 2 is read from
                // offset 48.
                if (0 < indexOfEq)
                    for (int i = 0; i < Count; i++)
                        guids[i] = arraycoded.Substring(i*24, 24).FromBase64String();
            }
            return guids;
        }

        public static Guid[] SetMultiple(this Guid[] guids, GuidIndex index, ref Guid value)
        {
            guids[(byte) index] = value;
            return guids;
        }

        public static Guid ThrowIfEmpty(this IList<Guid> guids, GuidIndex guidIndex)
        {
            // Rejects null and any size other than six before reading the requested slot.
            if (!guids.IsValid())
                throw new ArgumentException(string.Format("Guids must be specified and of size: {0}!", Count),
                    "guids");
            Guid guid = guids[(byte) guidIndex];
            if (guid == Guid.Empty)
                throw new ArgumentException(string.Format("{0} must be non-empty!", guidIndex), "guids");

            return guid;
        }
    }
}
