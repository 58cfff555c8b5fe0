namespace Melvitia.Applications.Tray.Presenters
{
    /// <summary>
    /// Shuts the tray down.
    /// </summary>
    internal interface IExitPresenter
    {
        void ShowAndExecute();
    }
}
