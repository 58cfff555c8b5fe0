namespace Autodesk.DesktopConnector.DataSources.API.CoreServices
{
    /// <summary>The provider's secret settings, kept encrypted by the host with the given entropy.</summary>
    public interface ISecureSettings
    {
        void AddOrUpdate(string key, string value, byte[] entropy);

        string GetValue(string key, byte[] entropy);
    }
}
