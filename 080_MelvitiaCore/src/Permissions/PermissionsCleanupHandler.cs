/*
 * Deletes a subscription's stored permissions, identified by drive type, subscription folder and
 * store key, after that subscription is unsubscribed.
 */
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.Permissions;

/// <summary>
/// Unsubscribe handler that deletes all stored permissions for the subscription.
/// </summary>
internal sealed class PermissionsCleanupHandler : IPostUnsubscribeHandler
{
    private readonly IPermissionsManager _permissionsManager;

    public PermissionsCleanupHandler(IPermissionsManager permissionsManager)
    {
        Check.IsNotNull(permissionsManager, nameof(permissionsManager));
        _permissionsManager = permissionsManager;
    }

    /// <summary>
    /// The deletion runs synchronously before the already-completed task is returned, and the
    /// cancellation token is not passed on.
    /// </summary>
    public Task HandleAsync(string driveType, FileSystemId subscriptionFolderId, string storeKey, CancellationToken cancellationToken)
    {
        _permissionsManager.DeletePermissions(driveType, subscriptionFolderId, storeKey);
        return Task.CompletedTask;
    }
}
