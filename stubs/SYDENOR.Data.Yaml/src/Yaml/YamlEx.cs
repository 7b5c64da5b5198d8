// Stand-in replacement for the absent SYDENOR.Data.Yaml library, built over YamlDotNet.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYDENOR.Data.Yaml {
    public static class YamlEx {
        /// <summary>Handles one mapping entry found by <see cref="MapAndReduce"/>.</summary>
        public delegate void Reducer(int indent, string parent, IMappingEntry entry);

        private static readonly TimeSpan CacheExpiration = TimeSpan.FromMinutes(2);

        /// <summary>When set, parsed streams are kept here keyed by their text.</summary>
        public static IYamlCache YamlCache { get; set; }

        /// <summary>Parses <paramref name="content"/>; false (and no stream) when the text is not well-formed YAML.</summary>
        public static bool TryCreateYamlStream(string content, out IDocumentStream stream) {
            IYamlCache cache = YamlCache;
            stream = cache == null ? null : cache[content] as IDocumentStream;
            if (stream != null) {
                return true;
            }
            try {
                stream = DocumentStream.Load(content);
            } catch (YamlDotNet.Core.YamlException) {
                return false;
            } catch (YamlException) {
                return false;
            }
            if (cache != null) {
                cache.Add(content, stream, CacheExpiration);
            }
            return true;
        }

        /// <summary>Hands <paramref name="reducer"/> every entry of a mapping, or of each mapping in a sequence.</summary>
        public static void MapAndReduce(Reducer reducer, int indent, string parent, object item) {
            var sequence = item as ISequence;
            IEnumerable<IMapping> mappings = sequence != null ? sequence.OfType<IMapping>() : new[] { item as IMapping };
            foreach (IMapping mapping in mappings.Where(mapping => mapping != null)) {
                foreach (IMappingEntry entry in mapping) {
                    reducer(indent, parent, entry);
                }
            }
        }

        public static string KeyText(this IMappingEntry @this) {
            return @this.Key.ToString();
        }

        public static string ValueText(this IMappingEntry @this) {
            return @this.Value.ToString();
        }

        /// <summary>The items of the entry's value of type <typeparamref name="T"/>: a mapping's entries, a sequence's
        /// items (the entries of mappings in it, when entries are asked for), or the value itself.</summary>
        public static IEnumerable<T> IterateOverValue<T>(this IMappingEntry @this) {
            return Items(@this.Value)
                .SelectMany(item => item is T || !(item is IMapping) ? new[] { item } : ((IMapping) item).Cast<object>())
                .OfType<T>();
        }

        /// <summary>The items of a sequence, or the item itself.</summary>
        public static IEnumerable<IDataItem> IterateOverItems(this IDataItem @this) {
            var sequence = @this as ISequence;
            return sequence ?? (IEnumerable<IDataItem>) new[] { @this };
        }

        /// <summary>The scalars of a sequence, or the scalar itself.</summary>
        public static IEnumerable<IScalar> FilterScalars(this IDataItem @this) {
            return @this.IterateOverItems().OfType<IScalar>();
        }

        public static string ToCompactText(this IScalar @this) {
            return @this.Value.ToString().Trim();
        }

        private static IEnumerable<object> Items(IDataItem value) {
            var mapping = value as IMapping;
            if (mapping != null) {
                return mapping;
            }
            return value.IterateOverItems();
        }
    }
}
