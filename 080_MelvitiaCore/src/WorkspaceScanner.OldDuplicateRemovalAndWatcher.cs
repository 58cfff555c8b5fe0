/*
 * Removes a duplicate entity from the scanner's working collections and pairs a file system
 * watcher with its workspace operation context. The removal method leaves the kept entity mapped
 * under the shared id and strips the removed entity from the modified list, path set and
 * metadata-only map. If the removed entity carries a placeholder operation, it is added to a list
 * the caller passes in. The wrapper class disposes the watcher and the context together.
 */
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.IO;
using Melvitia.Common.Utilities.Security;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts.Core;
using Melvitia.RemoteFileSystem.Contracts.DataModel;
using Melvitia.RemoteFileSystem.Contracts.DataModel.Requests;
using Melvitia.VirtualFileSystem.Contracts;
using LiteDB;
using Microsoft.Extensions.Options;
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json;
using Nito.AsyncEx;
using Polly;
using Polly.Contrib.WaitAndRetry;
using Polly.Timeout;
using SyncEngine;
using SyncEngine.Exceptions;
using SyncEngine.Model;
using SyncEngine.Model.Store;
using static SyncEngine.Model.Store.SyncStoreTree;
using SyncEngine.Scanning;
using SyncEngine.Utilities;
using LinqByteArrayComparer = SyncEngine.Scanning.LinqByteArrayComparer;

namespace Melvitia.Core
{
    internal partial class WorkspaceScanner : IVirtualFileSystemComparer
    {
        #region Private Methods

        /// <summary>
        /// Every collection argument is changed in place and nothing is returned, so the caller
        /// sees all updates through its own references.
        /// </summary>
        private static void RemoveDuplicateFromDataStructures(
            SyncObjectId uniqueId,
            IWorkspaceGatheredEntity entityToKeep,
            IWorkspaceGatheredEntity entityToRemove,
            Dictionary<SyncObjectId, IWorkspaceGatheredEntity> workspaceIdsToEntities, 
            List<ModifiedObjectInfo> modifiedObjects, 
            HashSet<FileSystemPath> allModifiedEntityPaths,
            Dictionary<SyncObjectId, ModifiedObjectInfo> metadataOnlyFiles,
            List<DuplicateToRemove> duplicateWorkspacePathsToRemove)
        {
            // Overwrites whatever entry the id already had, so afterwards the id resolves to the
            // kept entity whichever one was stored before.
            workspaceIdsToEntities[uniqueId] = entityToKeep;

            // Remove duplicate from the new entities data structures
            modifiedObjects.Remove(
                new ModifiedObjectInfo
                {
                    RemoteId = entityToRemove.Id,
                    Path = entityToRemove.LocalPath,
                    PlaceholderOperation = entityToRemove.PlaceholderOperation,
                    PossibleMatch = null,
                    SyncObject = entityToRemove.ToSyncStoreTreeItem(),
                });

            // SyncObject Id should also be used for Placeholder operation (however this doesn't seem to be a hard requirement).
            var placeholder = entityToRemove.PlaceholderOperation;
            // The modified-object removal above uses ModifiedObjectInfo's Equals on a freshly
            // built instance, so it removes at most the first matching entry and does nothing when
            // none compares equal.
            if (placeholder != PlaceholderOperation.None)
            {
                // The path and id are recorded only when there is a placeholder operation to undo;
                // entities with None leave this list unchanged.
                duplicateWorkspacePathsToRemove.Add(new DuplicateToRemove(entityToRemove.LocalPath, entityToRemove.Id));
            }

            // HashSet.Remove and Dictionary.Remove return false and change nothing when the item
            // is absent, so an entity that never reached these collections gives no error.
            allModifiedEntityPaths.Remove(entityToRemove.LocalPath);
            metadataOnlyFiles.Remove(entityToRemove.Id);
        }

        #endregion

        /// <summary>
        /// Helper class that allows us to store an OperationContext specific to a local path so we can pass in a
        /// dependency injection container specific for the workspace.
        /// </summary>
        internal class FileSystemWatcherExWrapper : IDisposable
        {
            public IFileSystemWatcherEx FileSystemWatcherEx { get; set; }

            public OperationContext OperationContext { get; set; }

            public void Dispose()
            {
                // The null-conditional call lets a wrapper whose watcher was never set be disposed
                // without throwing.
                this.FileSystemWatcherEx?.Dispose();
                // The context is disposed only when its runtime type implements IDisposable;
                // otherwise it is left as it is.
                if (this.OperationContext is IDisposable disposable)
                {
                    disposable.Dispose();
                }
            }
        }
    }
}
