using ProviderViews = Melvitia.AddInFramework.DataSourceProviders.ProviderViews.V1400;

namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>Gives the provider view the nearest of its values.</summary>
    internal static class VersionInformationExtensions
    {
        internal static ProviderViews.VersionInformation ToProviderViews(this VersionInformation versionInformation)
        {
            switch (versionInformation)
            {
                case VersionInformation.Unchanged:
                case VersionInformation.UpToDateUnspecifiedVersion:
                    return ProviderViews.VersionInformation.LatestVersion;
                case VersionInformation.LocalFileIsNewerVersion:
                    return ProviderViews.VersionInformation.ModifiedLatestVersion;
                case VersionInformation.LocalFileIsOlderVersion:
                    return ProviderViews.VersionInformation.OlderVersion;
                case VersionInformation.OutOfSync:
                    return ProviderViews.VersionInformation.NoMatch;
                default:
                    return (ProviderViews.VersionInformation)versionInformation;
            }
        }
    }
}
