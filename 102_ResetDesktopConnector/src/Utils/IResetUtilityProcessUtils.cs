namespace ResetDesktopConnector.Utils
{
    internal interface IResetUtilityProcessUtils
    {
        void ThrowIfResetUtilityIsRunning();

        void RestartExplorerIfRequired();
    }
}
