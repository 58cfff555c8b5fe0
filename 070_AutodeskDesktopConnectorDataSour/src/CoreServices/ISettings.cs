namespace Autodesk.DesktopConnector.DataSources.API.CoreServices
{
    /// <summary>The provider's settings, kept by the host.</summary>
    public interface ISettings
    {
        void AddOrUpdate(string key, string value);

        string GetValue(string key);
    }
}
