namespace Melvitia.Applications.Tray.Presenters
{
    /// <summary>
    /// Recovers when the user config cannot be read.
    /// </summary>
    internal interface IUserConfigReadFailurePresenter
    {
        /// <summary>
        /// Returns whether music must go on or not.
        /// </summary>
        bool PromptToDeleteOrStopLoading();
        void ShowDeleteFailedShuttingDown(string configFilePath);
    }
}
