namespace ResetDesktopConnector.IO
{
    internal interface IHelpLauncher
    {
        void ShowHelp();
    }
}
