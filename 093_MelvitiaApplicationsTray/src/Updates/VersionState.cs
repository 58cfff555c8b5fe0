/*
 * Version states: none, latest, future, update available, forced update, forced offline.
 */
namespace Melvitia.Applications.Tray.Updates
{
    public enum VersionState
    {
        None,
        LatestVersion,
        FutureVersion,
        UpdateAvailable,
        ForceUpdate,
        ForceOffline
    }
}
