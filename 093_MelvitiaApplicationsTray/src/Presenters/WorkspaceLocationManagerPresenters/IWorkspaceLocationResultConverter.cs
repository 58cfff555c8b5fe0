/*
 * Turns a workspace location change result into the three texts shown to the user: body text,
 * subtitle and title.
 */
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Applications.Tray.Presenters.WorkspaceLocationManagerPresenters
{
    public interface IWorkspaceLocationResultConverter
    {
        string ConvertResultToUserTextString(WorkspaceLocationChangeResultEnum result);
        string ConvertResultToSubtitleString(WorkspaceLocationChangeResultEnum result);
        string ConvertResultToTitleString(WorkspaceLocationChangeResultEnum result);
    }
}
