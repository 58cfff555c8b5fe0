namespace Autodesk.HttpClient.Contracts
{
    /// <summary>
    /// Creates named clients configured through the framework's client factory.
    /// </summary>
    public interface IHttpClientFactory
    {
        IHttpClient CreateClient(string name);
    }
}
