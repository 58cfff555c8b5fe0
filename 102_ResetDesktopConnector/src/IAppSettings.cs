namespace ResetDesktopConnector
{
    internal interface IAppSettings
    {
        bool VerboseLogging { get; }
    }
}
