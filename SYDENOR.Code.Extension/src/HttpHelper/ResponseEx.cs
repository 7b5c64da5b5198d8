/*
 * Writes a string as the UTF-8 body of an HttpListenerResponse: it sets the content type (HTML by
 * default), encoding, status and exact content length, then starts an asynchronous write. The
 * response travels as the async state so FinishWrite can reach the stream and end the write;
 * exceptions there are swallowed, and the output stream is not closed here.
 */
using System;
using System.Net;
using System.Text;
namespace SYDENOR.Code.Extension.HttpHelper
{
    public static class ResponseEx
    {
        static readonly Encoding Utf8 = Encoding.UTF8;

        public static void WriteUtf8Text(this HttpListenerResponse response,string text, int status = (int)HttpStatusCode.OK, MimeType contentType = null)
        {
            if (contentType == null)
                contentType = MimeType.Html;
            response.ContentType = contentType.ToString();
            response.ContentEncoding = Utf8;
            response.StatusCode = status;
            var buffer = Utf8.GetBytes(text);
            response.ContentLength64 = buffer.Length;
            response.OutputStream.BeginWrite(buffer, 0, buffer.Length, FinishWrite, response);
        }

        private static void FinishWrite(IAsyncResult ar)
        {
            try
            {
                var response = (HttpListenerResponse)ar.AsyncState;
                var stream = response.OutputStream;
                stream.EndWrite(ar);
                // Don't close the client socket
            }
            catch (Exception)
            {
            }
        }
    }
}
