namespace SYDENOR.Code.Extension.HttpHelper
{
    /// <summary> A page a handler answers with; it is sent as UTF-8 text. </summary>
    public interface IHttpContent
    {
        string Text { get; }
    }

    /// <summary>
    /// Called for GET / when HTML is the most preferred accepted type.
    /// </summary>
    public delegate IHttpContent StartPageHandler(SimpleHttpServer server);

    /// <summary>
    /// Whatever this returns is sent with status 500.
    /// </summary>
    public delegate IHttpContent ErrorPageHandler(SimpleHttpServer server, System.Exception exception);
}
