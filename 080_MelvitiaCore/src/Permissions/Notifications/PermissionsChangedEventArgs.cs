using System;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.Core.Permissions;

namespace Melvitia.Core.Permissions.Notifications;

/// <summary>
/// Event data emitted when folder permission changes are applied to a subscription store.
/// </summary>
internal sealed class PermissionsChangedEventArgs : EventArgs
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PermissionsChangedEventArgs"/> class.
    /// </summary>
    /// <param name="driveType">The account type (drive type) for the affected subscription store.</param>
    /// <param name="subscriptionFolderId">The subscription folder ID for the affected store.</param>
    /// <param name="diffResult">The permission changes that were applied.</param>
    public PermissionsChangedEventArgs(string driveType, FileSystemId subscriptionFolderId, PermissionsDiffResult diffResult)
    {
        // All three values are required; a blank drive type or null ID or diff throws.
        Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
        Check.IsNotNull(subscriptionFolderId, nameof(subscriptionFolderId));
        Check.IsNotNull(diffResult, nameof(diffResult));

        DriveType = driveType;
        SubscriptionFolderId = subscriptionFolderId;
        DiffResult = diffResult;
    }

    /// <summary>
    /// Gets the drive type the permission change set belongs to.
    /// </summary>
    public string DriveType { get; }

    /// <summary>
    /// Gets the subscription folder ID the permission change set belongs to.
    /// </summary>
    public FileSystemId SubscriptionFolderId { get; }

    /// <summary>
    /// Gets the diff describing the permission changes that were applied.
    /// </summary>
    public PermissionsDiffResult DiffResult { get; }
}
