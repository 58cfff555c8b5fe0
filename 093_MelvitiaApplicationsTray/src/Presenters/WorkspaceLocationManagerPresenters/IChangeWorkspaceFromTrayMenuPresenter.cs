/*
 * Changes the workspace asynchronously from the tray menu, given whether actions are pending and
 * whether the app is offline.
 */
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Presenters.WorkspaceLocationManagerPresenters
{
    internal interface IChangeWorkspaceFromTrayMenuPresenter
    {
        Task ChangeWorkspaceAsync(bool hasPendingActions, bool isOffline);
    }
}
