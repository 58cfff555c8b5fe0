namespace Autodesk.HttpClient.Contracts
{
    public interface IHttpRequestHeaders
    {
        bool? ConnectionClose { get; set; }

        void Add(string name, string value);

        bool Remove(string name);
    }
}
