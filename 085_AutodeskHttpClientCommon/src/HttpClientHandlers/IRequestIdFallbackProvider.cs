namespace Autodesk.HttpClient.Common.HttpClientHandlers
{
    /// <summary>
    /// Makes a request id for requests sent without one.
    /// </summary>
    public interface IRequestIdFallbackProvider
    {
        string BuildFallbackRequestId();
    }
}
