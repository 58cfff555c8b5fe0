namespace ResetDesktopConnector
{
    internal interface IConsoleProgramOptions
    {
        bool VerboseLogging { get; }
    }
}
