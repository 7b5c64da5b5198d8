/*
 * Round-trips RPC messages through JSON: Request and Reply objects are serialized, parsed again by
 * MessageParser, and their kind, payload and Guid array are compared. The id is read in two
 * encodings, exceptions travel as replies, and ThrowIfEmpty must refuse null, short or partly
 * empty Guid arrays.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.Shared.JSON;
using Xunit;

namespace SYDENOR.Tests.P006_007
{
    public class JsonRpcTests
    {
        /// <summary>
        /// Random Guids keep every slot non-empty, so no check fails by accident.
        /// </summary>
        private static Guid[] NewGuids()
        {
            return Enumerable.Range(0, GuidHelper.Count).Select(i => Guid.NewGuid()).ToArray();
        }

        [Fact]
        public void L1_RequestAndReplyGoToJsonAndBackAndAreToldApart()
        {
            Guid[] guids = NewGuids();
            var request = new Request {Method = "Echo", Parameters = new JArray("hello", 42), Id = guids.ToJSONObject()};
            var reply = new Reply {Result = new JArray(true), Id = guids.ToJSONObject()};

            var parsedRequest = new MessageParser(JObject.Parse(request.ToJSON()));
            var parsedReply = new MessageParser(JObject.Parse(reply.ToJSON()));

            Assert.Equal(MessageParser.RPC.Request, parsedRequest.Output);
            Assert.Equal("Echo", parsedRequest.Request.Method);
            // Compared as compact JSON so layout cannot matter, while the string and the number
            // keep their types.
            Assert.Equal("[\"hello\",42]", parsedRequest.Request.Parameters.ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal(guids, parsedRequest.Guids);
            Assert.Equal(MessageParser.RPC.Reply, parsedReply.Output);
            Assert.True(parsedReply.Reply.Result[0].Value<bool>());
            Assert.Equal(guids, parsedReply.Guids);
        }

        [Theory]
        [InlineData(GuidArrayRepresenation.JArray)]
        [InlineData(GuidArrayRepresenation.Base64)]
        public void MessageParserReadsTheIdInBothForms(GuidArrayRepresenation form)
        {
            Guid[] guids = NewGuids();
            // In base64 form each Guid's 16 bytes give 24 characters, and the strings are joined
            // with no separator, so the text runs 24 characters per Guid.
            JToken id = form == GuidArrayRepresenation.JArray
                ? guids.ToJSONObject()
                : new JValue(string.Concat(guids.Select(guid => Convert.ToBase64String(guid.ToByteArray()))));

            var parser = new MessageParser(new JObject {{"id", id}, {"method", "M"}, {"params", new JArray()}});

            Assert.Equal(guids, parser.Guids);
        }

        [Fact]
        public void ReplyFromExceptionGoesToJsonAndBack()
        {
            Reply reply = new InvalidOperationException("boom");
            reply.Id = NewGuids().ToJSONObject();

            var parser = new MessageParser(JObject.Parse(reply.ToJSON()));
            var exception = (Exception) parser.Reply;

            Assert.Equal(MessageParser.RPC.Reply, parser.Output);
            Assert.Equal("boom", exception.Message);
            // A Reply whose Result is plain data, here [1], cannot be cast back to an exception.
            Assert.Throws<ArgumentException>(() => (Exception) new Reply {Result = new JArray(1)});
        }

        [Theory]
        [InlineData(-1, GuidIndex.CallerID)]
        [InlineData(5, GuidIndex.CallerID)]
        [InlineData(6, GuidIndex.MethodID)]
        public void ThrowIfEmptyRefusesBadGuidArrays(int size, GuidIndex emptyIndex)
        {
            Guid[] guids = size < 0 ? null : Enumerable.Range(0, size).Select(i => Guid.NewGuid()).ToArray();
            // An array shorter than GuidHelper.Count is refused for its length alone; one of
            // exactly that length is refused for the empty Guid put at emptyIndex.
            if (size == GuidHelper.Count)
                guids[(byte) emptyIndex] = Guid.Empty;

            Assert.Throws<ArgumentException>(() => guids.ThrowIfEmpty(emptyIndex));
        }
    }
}
