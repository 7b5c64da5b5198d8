// Stand-in replacement for the absent SYDENOR.Data.Yaml library, built over YamlDotNet.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using YamlDotNet.Core;
using YamlDotNet.Core.Events;

namespace SYDENOR.Data.Yaml {
    internal sealed class Scalar : IScalar {
        public Scalar(string value) { Value = value; }
        public object Value { get; }
        public override string ToString() { return (string) Value; }
    }

    internal sealed class Sequence : List<IDataItem>, ISequence {
        public override string ToString() { return "[" + string.Join(", ", this) + "]"; }
    }

    internal sealed class Mapping : List<IMappingEntry>, IMapping {
        public override string ToString() { return "{" + string.Join(", ", this) + "}"; }
    }

    internal sealed class MappingEntry : IMappingEntry {
        public MappingEntry(IDataItem key, IDataItem value) { Key = key; Value = value; }
        public IDataItem Key { get; }
        public IDataItem Value { get; }
        public override string ToString() { return Key + ": " + Value; }
    }

    internal sealed class Document : IDocument {
        public Document(IDataItem root) { Root = root; }
        public IDataItem Root { get; }
    }

    /// <summary>Builds the node model from YamlDotNet's parser events (which, unlike its
    /// representation model, let a mapping repeat a key).</summary>
    internal sealed class DocumentStream : List<IDocument>, IDocumentStream {
        public static DocumentStream Load(string text) {
            var parser = new Parser(new StringReader(text));
            var stream = new DocumentStream();
            parser.Consume<StreamStart>();
            while (!parser.TryConsume<StreamEnd>(out _)) {
                parser.Consume<DocumentStart>();
                var anchors = new Dictionary<AnchorName, IDataItem>();
                stream.Add(new Document(ReadItem(parser, anchors)));
                parser.Consume<DocumentEnd>();
            }
            return stream;
        }

        private static IDataItem ReadItem(IParser parser, IDictionary<AnchorName, IDataItem> anchors) {
            if (parser.TryConsume(out AnchorAlias alias)) {
                IDataItem target;
                if (!anchors.TryGetValue(alias.Value, out target)) {
                    throw new YamlException(string.Format("unknown alias *{0} at {1}", alias.Value, alias.Start));
                }
                return target;
            }
            IDataItem item;
            NodeEvent node;
            if (parser.TryConsume(out YamlDotNet.Core.Events.Scalar scalar)) {
                node = scalar;
                item = new Scalar(scalar.Value);
            } else if (parser.TryConsume(out SequenceStart sequenceStart)) {
                node = sequenceStart;
                var sequence = new Sequence();
                while (!parser.TryConsume<SequenceEnd>(out _)) {
                    sequence.Add(ReadItem(parser, anchors));
                }
                item = sequence;
            } else {
                node = parser.Consume<MappingStart>();
                var mapping = new Mapping();
                while (!parser.TryConsume<MappingEnd>(out _)) {
                    IDataItem key = ReadItem(parser, anchors);
                    mapping.Add(new MappingEntry(key, ReadItem(parser, anchors)));
                }
                item = mapping;
            }
            if (!node.Anchor.IsEmpty) {
                anchors[node.Anchor] = item;
            }
            return item;
        }
    }
}
