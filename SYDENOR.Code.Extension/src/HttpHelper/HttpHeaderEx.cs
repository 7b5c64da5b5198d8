/*
 * Adds HTTP response helpers: an Expires header in RFC 1123 form, and writing a content object's
 * text.
 */
using System;
using System.Globalization;
using System.Net;

namespace SYDENOR.Code.Extension.HttpHelper
{
    public static class HttpHeaderEx
    {
        public static void AddExpireDate(this WebHeaderCollection @this, DateTime expires)
        {
            // "R" does not convert time zones, so the time is made UTC first.
            @this.Add(HttpResponseHeader.Expires, expires.ToUniversalTime().ToString("R", CultureInfo.InvariantCulture));
        }

        public static void WriteUtf8Text(this HttpListenerResponse response, IHttpContent content, int status = (int)HttpStatusCode.OK, MimeType contentType = null)
        {
            response.WriteUtf8Text(content.Text, status, contentType);
        }
    }
}
