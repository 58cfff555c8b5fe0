/*
 * Immutable subscription built from an ordered folder chain that starts at a root folder with no
 * ParentId and ends at the subscribed folder. The last folder supplies FolderId, UniqueId and the
 * default StoreKey, and the folders before it form the parent paths. Changing any value means
 * building a new instance through the factory.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.Core.JobProcessor;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.SubscriptionManager
{
  internal sealed class Subscription : ISubscription
  {
    private readonly IEnumerable<ISubscriptionFolder> _parentFolders;
    private readonly ISubscriptionFolder                    _subscriptionFolder;

    public Subscription(
      string                                 driveType,
      IReadOnlyCollection<ISubscriptionFolder>    folders,
      SubscriptionState                      state,
      IJobValueId?                           jobValueId,
      DateTime?                              lastAccess,
      SubscriptionFlags                      flags,
      string?                                syncToken = null,
      string?                                storeKey  = null)
    {
      // A null or empty chain is rejected here, before Last() and First() are used below, and the
      // first folder must have no ParentId.
      Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
      Check.IsNotNull(folders, nameof(folders));
      Check.IsTrue(folders.Any(), nameof(folders));
      Check.IsTrue(folders.First().ParentId == null, nameof(folders));
      
      DriveType = driveType;

      _subscriptionFolder = folders.Last();
      // Every folder but the last is a parent: three folders give two parents, and one folder
      // gives none. Take is lazy, so the parents are re-read from folders each time a path
      // property is evaluated.
      _parentFolders      = folders.Take(Math.Max(0, folders.Count - 1));

      FolderId     = _subscriptionFolder.Id;
      UniqueId     = new SubscriptionUniqueId(FolderId.UniqueId.Value);
      SyncToken    = syncToken;
      // Without an explicit storeKey, this matches UniqueId's value.
      StoreKey     = storeKey ?? FolderId.UniqueId.Value;
      Folders      = folders;
      FolderIds    = folders.Select(f => f.Id).ToArray();
      State        = state;
      JobValueId   = jobValueId;
      LastAccess   = lastAccess;
      Flags        = flags;
    }

    public string DriveType { get; }
    public SubscriptionUniqueId UniqueId { get; }

    public IFileSystemId FolderFileSystemId => FolderId;
    public FileSystemId FolderId {get;}

    public FileSystemName             SubscriptionName        => _subscriptionFolder.Name;
    public string                     DisplaySubscriptionName => _subscriptionFolder.DisplayName;
    /// <summary>
    /// Parent names are joined with Path.Combine: for parents H and A, ParentPath is H\A on
    /// Windows, and with no parents Path.Combine of an empty array gives an empty path.
    /// </summary>
    public FolderRelativePath         ParentPath        => new Autodesk.Common.IO.FolderRelativePath(System.IO.Path.Combine( _parentFolders.Select(p=>p.Name.Value).ToArray()));
    public string                     DisplayParentPath => System.IO.Path.Combine(_parentFolders.Select(p=>p.DisplayName).ToArray());
    public FolderRelativePath         SubscriptionFolderPath    => new FolderRelativePath(System.IO.Path.Combine((string)ParentPath, (string)_subscriptionFolder.Name));

    public IReadOnlyCollection<ISubscriptionFolder> Folders             { get; }
    public IReadOnlyCollection<FileSystemId>               FolderIds           { get; }
    public FileSystemId                                    RootFolderId => Folders.First().Id;

    public string? SyncToken { get; }
    public DateTime? LastAccess { get; }
    public SubscriptionState State { get; }
    public IJobValueId? JobValueId { get; }
    public SubscriptionFlags Flags { get; }
    public string? StoreKey { get; }
  }
}
