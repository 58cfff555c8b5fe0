namespace Autodesk.Extensions.OpenTracing
{
    /// <summary>
    /// Starts spans for work done in-process, for calls made to servers and for calls served.
    /// </summary>
    public interface IOpenTracer
    {
        IOpenInternalTracer InternalTracer { get; }

        IOpenClientTracer ClientTracer { get; }

        IOpenServerTracer ServerTracer { get; }

        void Flush();
    }
}
