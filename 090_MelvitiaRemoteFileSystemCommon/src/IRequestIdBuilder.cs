namespace Melvitia.RemoteFileSystem.Common
{
    /// <summary>
    /// Builds the id sent with a request; the setters may be called in any order before Build.
    /// </summary>
    public interface IRequestIdBuilder
    {
        void SetConnectorName(string value);

        void SetServiceName(string value);

        string Build();
    }
}
