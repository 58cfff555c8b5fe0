/*
 * Creates SyncOperationLeveler instances for a given root folder and set of diff records,
 * capturing the sync operations and metadata extractor once in a closure reused by every Create
 * call.
 */
using System;
using System.Collections.Generic;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Model;

namespace Melvitia.Core;

internal sealed class SyncOperationLevelerFactory : ISyncOperationLevelerFactory
{
    private readonly Func<FolderPath, IReadOnlyCollection<DiffRecord>, ISyncOperationLeveler> _createFunc;

    public SyncOperationLevelerFactory(
        ISyncOperations syncOperations,
        IFileReferenceMetaDataExtractor fileReferenceMetaDataExtractor)
    {
        // Only syncOperations is checked here; a null extractor is caught by the leveler's
        // constructor, so it fails at Create rather than when this factory is built.
        Check.IsNotNull(syncOperations, nameof(syncOperations));

        _createFunc = (rootFolder, syncOperationDiffRecords) => new SyncOperationLeveler(
            syncOperations,
            rootFolder,
            syncOperationDiffRecords,
            fileReferenceMetaDataExtractor);
    }

    public ISyncOperationLeveler Create(
        FolderPath rootFolder,
        IReadOnlyCollection<DiffRecord> syncOperationDiffRecords)
    {
        return _createFunc(rootFolder, syncOperationDiffRecords);
    }
}
