namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// The side of the work a span stands for.
    /// </summary>
    public enum SpanKind
    {
        Internal,
        Client,
        Server,
    }
}
