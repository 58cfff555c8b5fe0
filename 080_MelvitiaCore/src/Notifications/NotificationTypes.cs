using System.Collections.Generic;
using MediatR;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;

namespace Melvitia.Core.Notifications;

/// <summary>
/// Carries no data; handlers only learn that the job set changed and must query for the current
/// state.
/// </summary>
internal class JobsChanged : INotification
{
}

/// <summary>
/// Posted after remote changes have been applied on disk and recorded in the corresponding sync engine store.
/// </summary>
public class RemoteChangesAppliedToDisk : INotification
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RemoteChangesAppliedToDisk"/> class.
    /// </summary>
    /// <param name="subscriptionFolderId">The subscription folder Id for the affected sync engine store.</param>
    /// <param name="driveType">The drive type for the affected sync engine store.</param>
    /// <param name="storeKey">The store key for the affected sync engine store.</param>
    /// <param name="changes">The remote changes that were successfully applied on disk.</param>
    public RemoteChangesAppliedToDisk(
        FileSystemId subscriptionFolderId,
        string driveType,
        string storeKey,
        IReadOnlyCollection<DiffRecord> changes)
    {
        // No argument is validated here, so any of these properties may be null if the publisher
        // passes null.
        SubscriptionFolderId = subscriptionFolderId;
        DriveType = driveType;
        StoreKey = storeKey;
        Changes = changes;
    }

    /// <summary>
    /// Gets the subscription folder Id for the affected sync engine store.
    /// </summary>
    public FileSystemId SubscriptionFolderId { get; }

    /// <summary>
    /// Gets the drive type for the affected sync engine store.
    /// </summary>
    public string DriveType { get; }

    /// <summary>
    /// Gets the store key for the affected sync engine store.
    /// </summary>
    public string StoreKey { get; }

    /// <summary>
    /// Gets the remote changes that were successfully applied on disk.
    /// </summary>
    public IReadOnlyCollection<DiffRecord> Changes { get; }
}
