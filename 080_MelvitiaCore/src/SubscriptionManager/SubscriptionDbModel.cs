/*
 * LiteDB document shape for a subscription, with the conversions to and from ISubscription. Only
 * scalar fields are stored. Folders are rebuilt on load by a callback given FolderUniqueId, and
 * StoreKey is not stored, so a loaded subscription falls back to the default store key.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Autodesk.Extensions;
using Autodesk.Common.IO;
using LiteDB;
using Melvitia.Common.Contracts.FileSystem.Common;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.SubscriptionManager
{
  internal sealed class SubscriptionDbModel
  {
    /// <summary>
    /// Null is stored as 0, and TicksToDateTime turns any value of 0 or less back into null, so a
    /// missing LastAccess round-trips as null; other values are UTC file-time ticks.
    /// </summary>
    private static long DateTimeToTicks(DateTime? t)
    {
      return t?.ToFileTimeUtc() ?? 0;
    }

    private static DateTime? TicksToDateTime(long t)
    {
      return t <= 0 ? (DateTime?)null : DateTime.FromFileTimeUtc(t);
    }

    /// <summary>
    /// LiteDB uses this constructor to materialise stored documents.
    /// </summary>
    [BsonCtor]
    public SubscriptionDbModel(
      ObjectId            dbId,
      string              driveType,
      string              folderUniqueId,
      string?             syncToken,
      long                lastAccessTicks,
      SubscriptionState   state,
      string?             jobValueId,
      SubscriptionFlags   flags)
    {
      DbId            = dbId;
      DriveType       = driveType;
      FolderUniqueId  = folderUniqueId;
      SyncToken       = syncToken;
      LastAccessTicks = lastAccessTicks;
      State           = state;
      JobValueId      = jobValueId;
      Flags           = flags;
    }

    /// <summary>
    /// When no existingId is given, DbId is set to null.
    /// </summary>
    public SubscriptionDbModel(ISubscription subscription, ObjectId? existingId = null)
    : this(
      existingId!,
      subscription.DriveType,
      subscription.FolderFileSystemId.UniqueId.Value,
      subscription.SyncToken,
      DateTimeToTicks(subscription.LastAccess),
      subscription.State,
      subscription.JobValueId?.Value,
      subscription.Flags)
    {
    }

    [BsonId]
    public ObjectId DbId { get; set; }

    public string DriveType { get; set; }

    public string FolderUniqueId { get; set; }

    public string? SyncToken { get; set; }

    public SubscriptionState State { get; set; }

    public string? JobValueId { get; set; }

    public SubscriptionFlags Flags { get; set; }

    public long LastAccessTicks { get; set; }

    /// <summary>
    /// The job id string is wrapped back into a JobValueId only when present, and the stored ticks
    /// go through TicksToDateTime.
    /// </summary>
    public ISubscription ToSubscription(
      ISubscriptionFactory subscriptionFactory,
      Func<string, IReadOnlyCollection<ISubscriptionFolder>> getSubscriptionFoldersFunc)
    {

      Check.IsNotNull(subscriptionFactory, nameof(subscriptionFactory));

      // The callback alone decides the folder chain, and Subscription's constructor rejects an
      // empty one.
      var folders = getSubscriptionFoldersFunc(FolderUniqueId);
      var jobId = JobValueId == null ? null : new JobValueId(JobValueId);
      var lastAccess = TicksToDateTime(LastAccessTicks);
      var subscription = subscriptionFactory.CreateSubscription(
        DriveType,
        folders,
        State,
        jobId,
        lastAccess,
        Flags,
        SyncToken);

      return subscription;
    }
  }
}
