/*
 * Outcome of a sync update: either updates were received or a reset is requested.
 */
namespace Melvitia.RemoteFileSystem.Forma.FileSync
{
    internal enum SyncUpdateResult
    {
        UpdatesReceived,
        ResetRequested
    }
}
