/*
 * Sorts a JSON RPC message into a Request or a Reply, recording which one in Output. It also
 * carries the call's six addressing Guids, which come from the message's id field when parsing
 * from JSON.
 */
using System;
using Newtonsoft.Json.Linq;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ObjectHelper;

namespace SYDENOR.Interop.RPC.Shared.JSON
{
    public class MessageParser
    {
        public const string ID = @"id";
        public const string Error = @"error";
        public const string Parameters = @"params";
        public const string Result = @"result";
        public const string Method = @"method";

        public enum RPC
        {
            Invalid,
            Reply,
            Request
        }

        private Reply _reply;
        private Request _request;

        public MessageParser(IMessage msg, Guid[] guids)
        {
            // Reply is tested first; anything else, null included, throws ArgumentException.
            if (msg is Reply)
                Reply = (Reply) msg;
            else if (msg is Request)
                Request = (Request) msg;
            else
                throw new ArgumentException(string.Format("{0} cannot be identified!", msg), "msg");

            Guids = guids;
        }

        public MessageParser(JObject obj)
        {
            JToken id;
            // Without an id the Guids stay null.
            if (obj.TryGetValue(ID, out id))
                Guids = GuidHelper.New().FromJSON(id);

            JToken parms;
            // A params value that is a JSON array marks a request; otherwise only a result key
            // marks a reply. An object with neither leaves Output at Invalid and both properties
            // null.
            if (obj.TryGetValue(Parameters, out parms) && parms is JArray)
                Request = new Request(obj);
            else if (obj.TryGetValue(Result, out parms))
                Reply = new Reply(obj);
        }

        public RPC Output { get; private set; }
        public Guid[] Guids { get; private set; }

        public Reply Reply
        {
            get { return _reply; }
            private set
            {
                // Each setter overwrites Output, so the last assignment decides; assigning null
                // sets Invalid.
                Output = value != null ? RPC.Reply : RPC.Invalid;
                _reply = value;
            }
        }

        public Request Request
        {
            get { return _request; }
            private set
            {
                Output = value != null ? RPC.Request : RPC.Invalid;
                _request = value;
            }
        }

        public override string ToString()
        {
            return this.ToJSON();
        }
    }
}
