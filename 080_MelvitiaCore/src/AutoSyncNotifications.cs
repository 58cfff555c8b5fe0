/*
 * Defines MediatR notification types that carry sync progress and file-operation results. Because
 * they implement INotification, any number of handlers can receive the same instance. They cover
 * subscription set-up, the start and calculated outcome of a change-processing pass, the count
 * announced before changes are applied on either side, local creations, and remote create, update,
 * delete and move results. Most types only store their constructor arguments. SyncCompleted is the
 * only one that rejects input: it throws on a null subscription. SyncChangesCalculated can copy
 * its lists out of a response when it is built.
 */
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.SubscriptionManager;
using Melvitia.FileSystem.Common.Contracts;
using MediatR;
using SyncEngine.Model;
using static SyncEngine.SyncOperations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Core
{
    /// <summary>
    /// Payload for the end of a subscription's initial sync, identified by drive type and
    /// subscription name; neither value is checked for null.
    /// </summary>
    public sealed class InitialSubscriptionSyncCompleted : INotification
    {
        public InitialSubscriptionSyncCompleted(string driveType, FileSystemName subscriptionName)
        {
            DriveType = driveType;
            SubscriptionName = subscriptionName;
        }

        public string DriveType { get; }
        public FileSystemName SubscriptionName { get; }
    }

    public sealed class SyncCompleted : INotification
    {
        /// <summary>
        /// Subscription is the one required argument and a null throws ArgumentNullException here,
        /// while path is stored unchecked and may be null.
        /// </summary>
        public SyncCompleted(
            ISubscription subscription,
            string path,
            bool isInitialSync)
        {
            Subscription = subscription ?? throw new ArgumentNullException(nameof(subscription));
            Path = path;
            IsInitialSync = isInitialSync;
        }

        public ISubscription Subscription { get; }
        public string Path { get; }
        public bool IsInitialSync { get; }
    }

    public class SubscriptionAdded : INotification
    {
        public SubscriptionAdded(string driveType, FileSystemName subscriptionName)
        {
            DriveType = driveType;
            SubscriptionName = subscriptionName;
        }

        public string DriveType { get; }
        public FileSystemName SubscriptionName { get; }
    }

    public class ProcessChangesStarted : INotification
    {
        /// <summary>
        /// The internal constructor limits creation to this assembly and its friends, while the
        /// public properties let any handler read it.
        /// </summary>
        internal ProcessChangesStarted(string path, bool isPaused)
        {
            Path = path;
            IsPaused = isPaused;
        }

        public string Path { get; }
        public bool IsPaused { get; }
    }

    public class SyncChangesCalculated : INotification
    {
        /// <summary>
        /// Copies each sequence of the response into a new list when constructed, so the
        /// notification keeps a snapshot even if the response's enumerables are lazy; a null
        /// response fails here with NullReferenceException.
        /// </summary>
        internal SyncChangesCalculated(string path, ISyncTreesResponse response)
        {
            Path = path;
            Conflicts = response.Conflicts.ToList();
            ChangesToRemote = response.ChangesToRemote.ToList();
            ChangesToLocal = response.ChangesToLocal.ToList();
        }

        /// <summary>
        /// Unlike the response overload, these lists are kept by reference, so later changes the
        /// caller makes to them show through the notification.
        /// </summary>
        internal SyncChangesCalculated(string basePath, List<DiffConflict> conflicts, List<DiffRecord> changesToRemote, List<DiffRecord> changesToLocal)
        {
            Path = basePath;
            Conflicts = conflicts;
            ChangesToRemote = changesToRemote;
            ChangesToLocal = changesToLocal;
        }

        public List<DiffConflict> Conflicts { get; }
        public List<DiffRecord> ChangesToRemote { get; }
        public List<DiffRecord> ChangesToLocal { get; }
        public String Path { get; }
    }

    public class RemoteFileCreatedFailed : INotification
    {
        public string Name { get; private set; }

        public RemoteFileCreatedFailed(string name)
        {
            Name = name;
        }
    }

    public class LocalFolderCreated : INotification
    {
        public LocalFolderCreated(string parentFolderPath, string folderName)
        {
            ParentFolderPath = parentFolderPath;
            FolderName = folderName;
        }

        public string ParentFolderPath { get; }
        public string FolderName { get; }
    }

    public class LocalFileCreated : INotification
    {
        public string Path { get; }

        public LocalFileCreated(string path)
        {
            Path = path;
        }
    }

    public class RemoteFolderCreated : INotification
    {
        public RemoteFolderCreated(string name, FileSystemId id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; }
        public FileSystemId Id { get; }
    }

    public class RemoteFileCreated : INotification
    {
        public RemoteFileCreated(string name, FileSystemId id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; }
        public FileSystemId Id { get; }
    }

    /// <summary>
    /// Name, id and a flag stored as given; the constructor does not relate the flag to the id or
    /// check any of the three.
    /// </summary>
    public class RemoteFileUpdated : INotification
    {
        public RemoteFileUpdated(string name, FileSystemId id, bool bytesNotTransferredBecauseTheyHaveNotChanged)
        {
            Name = name;
            Id = id;
            BytesNotTransferredBecauseTheyHaveNotChanged = bytesNotTransferredBecauseTheyHaveNotChanged;
        }

        public string Name { get; }
        public FileSystemId Id { get; }
        public bool BytesNotTransferredBecauseTheyHaveNotChanged { get; }
    }

    public class RemoteFolderDeleted : INotification
    {
        public RemoteFolderDeleted(string path, FileSystemId targetFolderId)
        {
            Path = path;
            TargetFolderId = targetFolderId;
        }

        public string Path { get; }
        public FileSystemId TargetFolderId { get; }
    }

    public class RemoteFileDeleted : INotification
    {
        /// <summary>
        /// The name argument is stored in Path, so what handlers read as Path is whatever the
        /// raiser passed as name.
        /// </summary>
        public RemoteFileDeleted(string name, FileSystemId targetFileId)
        {
            Path = name;
            TargetFileId = targetFileId;
        }
        public string Path { get; }
        public FileSystemId TargetFileId { get; }
    }

    public class RemoteFolderMoved : INotification
    {
        public RemoteFolderMoved(string name, FileSystemId id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; }
        public FileSystemId Id { get; }
    }

    public class RemoteFileMoved : INotification
    {
        public RemoteFileMoved(string name, FileSystemId id)
        {
            Name = name;
            Id = id;
        }

        public string Name { get; }
        public FileSystemId Id { get; }
    }

    /// <summary>
    /// Internal like AutomaticScanStarted, so both scan notifications can be used only inside this
    /// assembly.
    /// </summary>
    internal class AutomaticScanCompleted : INotification
    {
        public AutomaticScanCompleted(FolderRelativePath subscriptionFolderPath)
        {
            SubscriptionFolderPath = subscriptionFolderPath;
        }

        /// <summary>
        /// Settable after construction, unlike the init-only property on AutomaticScanStarted;
        /// since handlers share one notification instance, a handler that reassigns it changes what
        /// later handlers see.
        /// </summary>
        public FolderRelativePath SubscriptionFolderPath { get; set; }
    }

    internal class AutomaticScanStarted : INotification
    {
        public AutomaticScanStarted(FolderRelativePath subscriptionFolderPath)
        {
            SubscriptionFolderPath = subscriptionFolderPath;
        }

        public FolderRelativePath SubscriptionFolderPath { get; init; }
    }

    /// <summary>
    /// Count is stored as given; nothing here requires it to be positive or to match the number of
    /// changes applied afterwards.
    /// </summary>
    public class BeforeApplyChangesToRemote : INotification
    {
        public BeforeApplyChangesToRemote(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }

    public class BeforeApplyChangesToLocal : INotification
    {
        public BeforeApplyChangesToLocal(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }
}
