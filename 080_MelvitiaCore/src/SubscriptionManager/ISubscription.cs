#nullable enable

using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.JobProcessor;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.SubscriptionManager;

/// <summary>A subscription to a remote folder: the folder chain down to the synced folder and its sync state.</summary>
public interface ISubscription
{
    string DriveType { get; }

    SubscriptionUniqueId UniqueId { get; }

    IFileSystemId FolderFileSystemId { get; }

    FileSystemId FolderId { get; }

    FileSystemName SubscriptionName { get; }

    string DisplaySubscriptionName { get; }

    FolderRelativePath ParentPath { get; }

    string DisplayParentPath { get; }

    FolderRelativePath SubscriptionFolderPath { get; }

    IReadOnlyCollection<ISubscriptionFolder> Folders { get; }

    IReadOnlyCollection<FileSystemId> FolderIds { get; }

    FileSystemId RootFolderId { get; }

    string? SyncToken { get; }

    DateTime? LastAccess { get; }

    SubscriptionState State { get; }

    IJobValueId? JobValueId { get; }

    SubscriptionFlags Flags { get; }

    string? StoreKey { get; }
}
