namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>Whether a feature is shown and usable for an item; the values are those of the provider view.</summary>
    public enum FeatureAvailability
    {
        Hidden = 0,
        Disabled = 1,
        Enabled = 2,
    }
}
