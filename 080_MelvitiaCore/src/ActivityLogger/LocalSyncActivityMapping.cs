/*
 * Translates sync-family jobs into activity-log terms: an operation and a file-or-folder kind. It
 * also supplies the lowercase item-type label, a stable id, the subscription name and a
 * length-capped message for filling a payload. All members are stateless static helpers, so
 * callers can use them in any order.
 */
using Melvitia.Core.JobProcessor;

namespace Melvitia.Core.ActivityLogger;

internal static class LocalSyncActivityMapping
{
    /// <summary>
    /// Returns true only for the seven listed sync job types. Any other family or type returns
    /// false, and the out values then hold their initial assignments, which callers should not
    /// read.
    /// </summary>
    public static bool TryMapOperation(
        IJob job,
        out ActivityOperation operation,
        out LocalSyncActivityItemType itemType)
    {
        operation = ActivityOperation.Login;
        itemType = LocalSyncActivityItemType.File;

        if (job.Family != JobFamily.Sync)
        {
            return false;
        }

        switch (job.Type)
        {
            case JobType.CreateFile:
                operation = ActivityOperation.Create;
                itemType = LocalSyncActivityItemType.File;
                return true;
            case JobType.UpdateFile:
                operation = ActivityOperation.Update;
                itemType = LocalSyncActivityItemType.File;
                return true;
            case JobType.DeleteFile:
                operation = ActivityOperation.Delete;
                itemType = LocalSyncActivityItemType.File;
                return true;
            case JobType.MoveFile:
                operation = ActivityOperation.Move;
                itemType = LocalSyncActivityItemType.File;
                return true;
            case JobType.CreateFolder:
                operation = ActivityOperation.Create;
                itemType = LocalSyncActivityItemType.Folder;
                return true;
            case JobType.DeleteFolder:
                operation = ActivityOperation.Delete;
                itemType = LocalSyncActivityItemType.Folder;
                return true;
            case JobType.MoveFolder:
                operation = ActivityOperation.Move;
                itemType = LocalSyncActivityItemType.Folder;
                return true;
            default:
                return false;
        }
    }

    public static string ToItemTypeString(LocalSyncActivityItemType itemType)
    {
        return itemType switch
        {
            LocalSyncActivityItemType.File
                => "file",
            LocalSyncActivityItemType.Folder
                => "folder",
            _ => throw new ArgumentOutOfRangeException(nameof(itemType), itemType, null)
        };
    }

    /// <summary>
    /// Only update-file and move-file jobs yield their unique file-system id; every other job
    /// yields null.
    /// </summary>
    public static string? TryGetStableId(IJob job)
    {
        return job switch
        {
            UpdateFileJob updateFileJob
                => updateFileJob.FileSystemId.UniqueId.Value,
            MoveFileJob moveFileJob
                => moveFileJob.FileSystemId.UniqueId.Value,
            _ => null
        };
    }

    /// <summary>
    /// A missing subscription and an empty name both come back as null, so callers need to test
    /// only one case.
    /// </summary>
    public static string? TryGetSubscriptionName(IJob job)
    {
        string? subscriptionName = job.Subscription?.SubscriptionName.Value;
        return string.IsNullOrEmpty(subscriptionName) ? null : subscriptionName;
    }

    /// <summary>
    /// Null or empty input gives null; otherwise the text is cut to max characters. For example, a
    /// 600-character message with the default max keeps its first 512.
    /// </summary>
    public static string? Truncate(string? message, int max = 512)
    {
        if (string.IsNullOrEmpty(message))
        {
            return null;
        }

        return message!.Length <= max ? message : message.Substring(0, max);
    }
}
