/*
 * Reduces an HttpListenerRequest to its method as a RequestType, its parsed Accept types and its
 * URL path, all read once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace SYDENOR.Code.Extension.HttpHelper
{
    public enum RequestType
    {
        Unknown,
        Get,
        Head,
        Post,
        Put,
        Delete
    }

    public class RequestBroker
    {
        public RequestBroker(HttpListenerRequest request)
        {
            RequestType requestType;
            // The method name is matched case-insensitively; methods outside the enum, such as
            // OPTIONS, become Unknown.
            RequestType = Enum.TryParse(request.HttpMethod, true, out requestType) ? requestType : RequestType.Unknown;
            // the valid accepted types, most preferred (highest q-value) first:
            AcceptedTypes = (request.AcceptTypes ?? new string[0]).Select(type => MimeType.Parse(type.Trim()))
                                                                  .Where(type => type.IsValid)
                                                                  .OrderByDescending(type => type.QValue)
                                                                  .ToArray();
            // AbsolutePath excludes the query string, so "/a?b=1" gives "/a".
            Path = request.Url.AbsolutePath;
        }

        public RequestType RequestType { get; }

        public IEnumerable<MimeType> AcceptedTypes { get; }

        public string Path { get; }
    }
}
