/*
 * Immutable record carrying a sync token, update and overwrite flags, and an error.
 */
using Autodesk.Common.Exceptions;

namespace Melvitia.RemoteFileSystem.Forma
{
    internal sealed record PermissionsSyncStatus(string SyncToken, bool Update, bool Overwrite, ISyncError Error) : IPermissionsSyncStatus;
}
