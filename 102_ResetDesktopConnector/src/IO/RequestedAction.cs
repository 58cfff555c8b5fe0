namespace ResetDesktopConnector.IO
{
    internal enum RequestedAction
    {
        OpenHelp,
        Reset,
        ResetAndReconnect,
        Cancel
    }
}
