/*
 * Turns the result of comparing a workspace with its synced state into flat scan entities, each
 * carrying a path, an item state and an operation type. The conversion is lazy. The first
 * AllWorkspaceScanIssues call builds a list from per-path object statuses, requested downloads,
 * requested dehydrations and duplicates to remove, in that order. Later calls return the cached
 * list. ScannedPaths passes the compared paths through unchanged.
 */
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.FileSystem.Common.Contracts.WorkspaceScan;
using SyncEngine.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace SyncEngine.Scanning;

/// <inheritdoc/>
public class WorkspaceScanResult : IWorkspaceScanResult
{
    /// <summary>
    /// Source of every entity and of ScannedPaths; set once in the constructor.
    /// </summary>
    private readonly CompareWorkspaceResult _compareWorkspaceResult;
    /// <summary>
    /// Null until the first conversion succeeds, then holds the materialized list.
    /// </summary>
    private IEnumerable<IWorkspaceScanEntity> _convertedEntities;

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkspaceScanResult" /> class.
    /// </summary>
    /// <param name="scannedFolderPath">The path of the scanned folder.</param>
    /// <param name="compareWorkspaceResult">The compare workspace result.</param>
    public WorkspaceScanResult(FolderPath scannedFolderPath, CompareWorkspaceResult compareWorkspaceResult)
    {
        scannedFolderPath.IsNotNull(nameof(scannedFolderPath));
        compareWorkspaceResult.IsNotNull(nameof(compareWorkspaceResult));
        _compareWorkspaceResult = compareWorkspaceResult;
        ScannedFolderPath = scannedFolderPath;
    }

    /// <inheritdoc/>
    public FolderPath ScannedFolderPath { get; }

    /// <summary>
    /// Gets the compare workspace result.
    /// </summary>
    public CompareWorkspaceResult CompareWorkspaceResult => _compareWorkspaceResult;

    /// <inheritdoc />
    public IEnumerable<IWorkspaceScanEntity> AllWorkspaceScanIssues()
    {
        // Lazily convert the issues to scan entities on first request.
        FillConvertedEntities();
        return _convertedEntities;
    }

    /// <summary>
    /// The attribute tells nullable analysis that the field is set after the call;
    /// AllWorkspaceScanIssues ignores the return value.
    /// </summary>
    [MemberNotNull(nameof(_convertedEntities))]
    private IEnumerable<IWorkspaceScanEntity> FillConvertedEntities()
    {
        if (_convertedEntities is not null)
        {
            return _convertedEntities;
        }

        // ToList runs the whole chain once, so the cached value is a fixed list. If any conversion
        // throws, the field stays null and the next call tries again.
        _convertedEntities = _compareWorkspaceResult.PathToObjectStatusList
            .SelectMany(kvp => ConvertObjectStatusesToEntities(kvp.Key, kvp.Value))
            .Concat(_compareWorkspaceResult.RequestedDownloads
                .Select(x => new WorkspaceScanFile(x, IWorkspaceScanResult.ItemState.WaitingForSync, IWorkspaceScanResult.OperationType.Download)))
            .Concat(_compareWorkspaceResult.RequestedDehydrations
                .Select(x => new WorkspaceScanFile(x, IWorkspaceScanResult.ItemState.WaitingForSync, IWorkspaceScanResult.OperationType.Dehydrate)))
            .Concat(_compareWorkspaceResult.DuplicateWorkspaceItemsToRemove
                .Select(x => ConvertDuplicateToEntity(x)))
            .ToList();

        return _convertedEntities;
    }

    /// <summary>
    /// A duplicate file is reported as Duplicated but a duplicate folder as Invalid, both with
    /// operation Unknown. Any other entity type throws, which aborts the whole conversion.
    /// </summary>
    private static IWorkspaceScanEntity ConvertDuplicateToEntity(DuplicateToRemove duplicateToRemove)
    {
        if (duplicateToRemove.EntityToRemove is IWorkspaceGatheredFile file)
        {
            return new WorkspaceScanFile(file.FullPath, IWorkspaceScanResult.ItemState.Duplicated, IWorkspaceScanResult.OperationType.Unknown);
        }
        if (duplicateToRemove.EntityToRemove is IWorkspaceGatheredFolder folder)
        {
            return new WorkspaceScanFolder(folder.FullPath, IWorkspaceScanResult.ItemState.Invalid, IWorkspaceScanResult.OperationType.Unknown);
        }
        throw new InvalidOperationException("Unsupported entity type in duplicate removal.");
    }

    /// <summary>
    /// Each status stored under a path yields its own entity with that path, so a path with two
    /// statuses appears twice. The file flag decides between FilePath and FolderPath.
    /// </summary>
    private static IEnumerable<IWorkspaceScanEntity> ConvertObjectStatusesToEntities(
            string pathKey, List<CompareWorkspaceResult.ObjectStatus> objectStatuses)
    {
        foreach (var objectStatus in objectStatuses)
        {
            if (TryGetGuiInfo(objectStatus, out var isFile, out var itemState, out var opType))
            {
                IWorkspaceScanEntity entity = !isFile
                    ? new WorkspaceScanFolder(new FolderPath(pathKey), itemState, opType)
                    : new WorkspaceScanFile(new FilePath(pathKey), itemState, opType);
                yield return entity;
            }
        }
    }

    /// <summary>
    /// Every branch that does not throw returns true, so every status here produces an entity.
    /// Pending maps to WaitingForSync and Untracked to Untracked, and any status type besides
    /// these, InSync and Invalid throws. The out values start as Unknown and false and are
    /// overwritten only where known.
    /// </summary>
    private static bool TryGetGuiInfo(
            CompareWorkspaceResult.ObjectStatus objectStatus,
            out bool isFile,
            out IWorkspaceScanResult.ItemState itemState,
            out IWorkspaceScanResult.OperationType opType)
    {
        itemState = IWorkspaceScanResult.ItemState.Unknown;
        opType = IWorkspaceScanResult.OperationType.Unknown;
        isFile = false;
        // An in-sync item has no diff record, so it is always reported as Synced with operation
        // Update.
        if (objectStatus is CompareWorkspaceResult.ObjectStatus.InSync inSync)
        {
            isFile = IsType(inSync.Value, typeof(SyncFile));
            itemState = IWorkspaceScanResult.ItemState.Synced;
            opType = IWorkspaceScanResult.OperationType.Update;
            return true;
        }

        (var diffRecord, itemState) = objectStatus switch
        {
            CompareWorkspaceResult.ObjectStatus.Pending pending => (pending.Value, IWorkspaceScanResult.ItemState.WaitingForSync),
            CompareWorkspaceResult.ObjectStatus.Untracked untracked => (untracked.Value, IWorkspaceScanResult.ItemState.Untracked),
            CompareWorkspaceResult.ObjectStatus.Invalid => ((DiffRecord)null, IWorkspaceScanResult.ItemState.Invalid),
            _ => throw new InvalidOperationException("Invalid object status of type " + objectStatus.GetType().Name + ".")
        };

        // Invalid statuses carry no diff record, so they keep isFile false and operation Unknown, and
        // are reported as folders.
        if (diffRecord is not null)
        {
            isFile = IsType(diffRecord.Object.SyncObject, typeof(SyncFile));
            // For example, a Pending Move of a file gives a file entity with WaitingForSync and
            // Move. A Modify maps to Update, the same operation an InSync item reports.
            opType = diffRecord switch
            {
                DiffRecord.Create => IWorkspaceScanResult.OperationType.Add,
                DiffRecord.Delete => IWorkspaceScanResult.OperationType.Delete,
                DiffRecord.Modify => IWorkspaceScanResult.OperationType.Update,
                DiffRecord.Move => IWorkspaceScanResult.OperationType.Move,
                _ => throw new InvalidOperationException("Invalid DiffRecord of type " + objectStatus.GetType().Name + ".")
            };
        }
        return true;
    }
    /// <summary>
    /// True when the given type, here SyncFile, is the object's runtime type or derives from it. An
    /// instance of a class derived from SyncFile therefore gives false.
    /// </summary>
    private static bool IsType(object obj, Type type) => obj.GetType().IsAssignableFrom(type);

    /// <summary>
    /// Returns all scanned paths.
    /// </summary>
    public IEnumerable<FileSystemPath> ScannedPaths()
    {
        // Returns the compared result's ScannedPaths directly, with no conversion or caching.
        return _compareWorkspaceResult.ScannedPaths;
    }
}
