namespace Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource
{
    /// <summary>
    /// How a local file compares with the provider's versions. The first values are those of the
    /// provider view; the later ones are finer answers that the view receives as its nearest value.
    /// </summary>
    public enum VersionInformation
    {
        Unknown,
        VersionInformationNotSupported,
        NoMatch,
        OlderVersion,
        LatestVersion,
        ModifiedLatestVersion,
        ModifiedOlderVersion,
        Unchanged,
        UpToDateUnspecifiedVersion,
        LocalFileIsNewerVersion,
        LocalFileIsOlderVersion,
        OutOfSync,
    }
}
