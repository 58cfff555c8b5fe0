/*
 * Turns sync records that have not completed into RemoteToLocalChange entries. Each entry gets an
 * operation derived from the DiffRecord subtype and a full path under the root folder. It carries
 * an exception only when the record's result is an apply-to-disk failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;

namespace Melvitia.Core.ExtensionMethods;

internal static class SyncManagerExtensions
{
    internal static RemoteToLocalChange ToRemainingChange(this SyncManager.DiffRecordWithCompletion record, FileSystemPath rootPath)
    {
        Exception? exception = null;
        // Any other result, including a null Result, leaves the exception null.
        if (record.Result is IApplyToDiskFailureResult applyToDiskFailureResult)
        {
            exception = applyToDiskFailureResult.Exception;
        }

        return new RemoteToLocalChange(GetOperationFromDiffRecord(record.DiffRecord),
            new FileSystemPath(Path.Combine(rootPath, record.DiffRecord.Path)), exception);
    }

    private static RemoteToLocalOperation GetOperationFromDiffRecord(DiffRecord record)
    {
        switch (record)
        {
            case DiffRecord.Create:
                return RemoteToLocalOperation.Add;

            case DiffRecord.Modify:
                return RemoteToLocalOperation.Update;

            case DiffRecord.Move:
                return RemoteToLocalOperation.Move;

            case DiffRecord.Delete:
                return RemoteToLocalOperation.Delete;

            default:
                // Any DiffRecord subtype not listed maps to Unknown instead of throwing.
                return RemoteToLocalOperation.Unknown;
        }
    }

    internal static IEnumerable<RemoteToLocalChange> ToRemainingChanges(this IEnumerable<SyncManager.DiffRecordWithCompletion> records, FileSystemPath rootPath)
    {
        // The result is lazy, so IsComplete is read when the sequence is enumerated, not when this
        // method is called.
        return records.Where(r => !r.IsComplete).Select(r => r.ToRemainingChange(rootPath));
    }
}
