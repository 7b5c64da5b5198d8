/*
 * Represents a JSON RPC reply that holds either a result or an error object, never both. Implicit
 * and explicit operators convert between replies, JObjects and exceptions.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ObjectHelper;

namespace SYDENOR.Interop.RPC.Shared.JSON
{
    /// <summary>Describes the output of a RPC caller</summary>
    public class Reply : Base
    {
        private JObject _error;
        private JToken _result;

        public Reply(JObject obj)
        {
            // Keys match case-insensitively and unknown ones are ignored; an error that is not a
            // JSON object is dropped. Because the setters check each other, a result key read
            // after an object error throws ArgumentException.
            foreach (var item in obj)
                switch (item.Key.ToLowerInvariant())
                {
                    case "error":
                        if (item.Value is JObject)
                            Error = (JObject)item.Value;
                        break;
                    case "result":
                        Result = item.Value;
                        break;
                    case "id":
                        Id = item.Value;
                        break;
                }
        }

        public Reply()
        {}

        public JObject Error
        {
            get { return _error; }
            set
            {
                // A result without child values, such as a single number, does not block an error;
                // only a result with values does.
                if (value != null && Result != null && Result.HasValues)
                    throw new ArgumentException("Cannot have an error in a message with a result!", "value");
                _error = value;
            }
        }

        public JToken Result
        {
            get { return _result; }
            set
            {
                // Any result, whether or not it has values, is refused once an error is set.
                if (value != null && Error != null)
                    throw new ArgumentException("Cannot have a result in an error message!", "value");
                _result = value;
            }
        }

        public static implicit operator Reply(Exception exception)
        {
            // Lets an exception be used wherever a Reply is expected.
            return Converter.NewReply(exception);
        }

        public static explicit operator Exception(Reply reply)
        {
            // Needs a reply that carries an error object; null or a result-only reply throws.
            if (null == reply)
                throw new ArgumentNullException("reply");
            if (null == reply.Error)
                throw new ArgumentException("This has to be an error message!", "reply");

            return reply.Error.FromJSON<Exception>();
        }


        public static implicit operator JObject(Reply reply)
        {
            return reply.ToJObject();
        }

        public static explicit operator Reply(JObject obj)
        {
            return new Reply(obj);
        }

        public override JObject ToJObject()
        {
            var ret = new JObject();
            ret["result"] = Result;
            ret["id"] = Id;
            ret["error"] = Error;
            return ret;
        }
    }
}
