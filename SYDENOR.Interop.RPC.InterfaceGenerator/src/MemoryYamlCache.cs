/*
 * Stores objects in the process-wide default MemoryCache, keyed by YAML text, with sliding
 * expiration. The indexer yields null for missing or expired keys, and MemoryCache.Add leaves any
 * existing entry under the same key untouched.
 */
using System;
using System.Runtime.Caching;
using SYDENOR.Data.Yaml;

namespace SYDENOR.Interop.RPC.InterfaceGenerator {
    class MemoryYamlCache : IYamlCache {
        public object this[string yaml] { get { return MemoryCache.Default[yaml]; } }

        public void Add(string yaml, object stream, TimeSpan slidingExpiration) {
            var policy = new CacheItemPolicy {
                SlidingExpiration = slidingExpiration
            };
            MemoryCache.Default.Add(yaml, stream, policy);
        }
    }
    
}
