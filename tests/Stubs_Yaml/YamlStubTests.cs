/*
 * Checks the YAML layer on text shaped like a generated interface definition: one top-level key
 * holding guid, imports, a method and two define-record keys with the same name. Parsing must keep
 * repeated keys in order, and MapAndReduce walks the method and record entries. Malformed text
 * must make TryCreateYamlStream return false rather than throw.
 */
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Data.Yaml;
using Xunit;

namespace SYDENOR.Tests.Stubs_Yaml {
    public class YamlStubTests {
        // the shape Converter.WriteYAMLFile / BaseMirror.WriteDeclaration write
        private const string Definition =
            "%YAML 1.2\n---\n# automatically generated YAML file: 1/1/2020 UTC\n# Copyright 2020 ACME\n\n" +
            "Ns.IName:\n guid: 0123abcd\n\n import-from:\n  - SystemTypes\n  - Ns.Types\n\n" +
            " define-method:\n  Add:\n   guid: 42\n   return: System.Int32\n   in:\n    - a: System.Int32\n    - b: System.Int32\n\n" +
            " define-record:\n  TFirst:\n   - x: Integer\n\n" +
            " define-record:\n  TSecond:\n   - y: Double\n";

        [Fact]
        public void ParsesFrontEndShapeWithRepeatedKeysInOrder() {
            IDocumentStream stream;
            Assert.True(YamlEx.TryCreateYamlStream(Definition, out stream));
            // Takes the top-level entries from every document's mapping root; the header comments
            // and directive add none, so exactly one remains.
            IMappingEntry iface = stream.Select(doc => doc.Root).OfType<IMapping>().SelectMany(root => root).Single();
            Assert.Equal("Ns.IName", iface.KeyText());

            var body = ((IMapping) iface.Value).ToList();
            // Both define-record keys are kept in written order, rather than the later one
            // replacing the earlier.
            Assert.Equal(new[] { "guid", "import-from", "define-method", "define-record", "define-record" },
                         body.Select(entry => entry.KeyText()));
            Assert.Equal("0123abcd", ((IScalar) body[0].Value).ToCompactText());
            Assert.Equal(new[] { "SystemTypes", "Ns.Types" }, body[1].Value.FilterScalars().Select(s => s.ToString()));

            var seen = new List<string>();
            YamlEx.MapAndReduce((indent, parent, method) => {
                foreach (IMappingEntry child in method.IterateOverValue<IMappingEntry>()) {
                    seen.Add(method.KeyText() + "." + child.KeyText());
                }
                // The in list is a sequence of one-pair mappings, so each parameter is read as the
                // first entry of its mapping.
                Assert.Equal(new[] { "a=System.Int32", "b=System.Int32" },
                             ((ISequence) method.IterateOverValue<IMappingEntry>().Last().Value)
                             .Select(p => ((IMapping) p).First()).Select(p => p.KeyText() + "=" + p.ValueText()));
            }, 1, "Ns.IName", body[2].Value);
            Assert.Equal(new[] { "Add.guid", "Add.return", "Add.in" }, seen);

            var records = new List<string>();
            foreach (IMappingEntry define in body.Skip(3)) {
                // Record fields are written as sequence items, yet they must come out as name=type
                // pairs, for example TFirst:x=Integer.
                YamlEx.MapAndReduce((indent, parent, record) =>
                    records.Add(record.KeyText() + ":" + string.Join(",", record.IterateOverValue<IMappingEntry>()
                                                                           .Select(f => f.KeyText() + "=" + f.ValueText()))),
                    1, "Ns.IName", define.Value);
            }
            Assert.Equal(new[] { "TFirst:x=Integer", "TSecond:y=Double" }, records);
        }

        [Theory]
        [InlineData("a: [b, c\n")]
        [InlineData("a: b\n c: d\n")]
        [InlineData("a: *missing\n")]
        public void MalformedTextGivesFalse(string text) {
            IDocumentStream stream;
            Assert.False(YamlEx.TryCreateYamlStream(text, out stream));
        }
    }
}
