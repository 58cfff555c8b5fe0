/*
 * Troubleshooting view states: loading, loaded, or needing a refresh.
 */
namespace Melvitia.Applications.Tray.Dialogs.Troubleshooting
{
    internal enum TroubleshootingViewState
    {
        Loading,
        Loaded,
        NeedsRefresh,
    }
}
