// Stand-in replacement for the absent SYDENOR.Data.Yaml library, built over YamlDotNet.
using System;
using System.Collections.Generic;

namespace SYDENOR.Data.Yaml {
    /// <summary>A node of a YAML document: a scalar, a sequence or a mapping.</summary>
    public interface IDataItem { }

    /// <summary>A scalar node; its ToString() gives the scalar's text.</summary>
    public interface IScalar : IDataItem {
        object Value { get; }
    }

    /// <summary>A sequence node; enumerates its items in document order.</summary>
    public interface ISequence : IDataItem, IEnumerable<IDataItem> { }

    /// <summary>A mapping node; enumerates its entries in document order, repeated keys included.</summary>
    public interface IMapping : IDataItem, IEnumerable<IMappingEntry> { }

    public interface IMappingEntry {
        IDataItem Key { get; }
        IDataItem Value { get; }
    }

    public interface IDocument {
        IDataItem Root { get; }
    }

    public interface IDocumentStream : IEnumerable<IDocument> { }

    /// <summary>Cache of parsed streams keyed by their YAML text.</summary>
    public interface IYamlCache {
        object this[string yaml] { get; }
        void Add(string yaml, object stream, TimeSpan slidingExpiration);
    }

    public class YamlException : Exception {
        public YamlException(string message) : base(message) { }
        public YamlException(string message, Exception inner) : base(message, inner) { }
    }
}
