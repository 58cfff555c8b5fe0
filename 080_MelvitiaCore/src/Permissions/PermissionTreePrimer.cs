/*
 * Builds a permission tree for one subscription and installs it in the evaluator. TryPrimeTree
 * reads the cached folder-id permissions. BuildFolderMappingsFromRemoteTree then walks the
 * committed remote trees under a store read lock, mapping each folder id to its relative path. The
 * builder joins the two, and the evaluator receives the tree together with the mappings. An empty
 * cache or an empty remote tree returns false before the evaluator is touched; cancellation and
 * database shutdown also return false, while any other exception is logged and rethrown.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Core.Permissions.Tree;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;
using SyncEngine;
using SyncEngine.Exceptions;
using SyncEngine.Model.Store;
using System;
using System.Collections.Generic;
using System.IO;

namespace Melvitia.Core.Permissions
{
	/// <summary>
	/// Builds and installs a permission tree from the in-memory cached permissions and the
	/// persisted remote folder tree for a given subscription.
	/// </summary>
	internal sealed class PermissionTreePrimer : IPermissionTreePrimer
	{
		private readonly IPermissionsManager _permissionsManager;
		private readonly IPermissionTreeBuilder _treeBuilder;
		private readonly IPermissionEvaluator _evaluator;
		private readonly ILogger _logger;

		public PermissionTreePrimer(
			IPermissionsManager permissionsManager,
			IPermissionTreeBuilder treeBuilder,
			IPermissionEvaluator evaluator,
			ILogger logger)
		{
			Check.IsNotNull(permissionsManager, nameof(permissionsManager));
			Check.IsNotNull(treeBuilder, nameof(treeBuilder));
			Check.IsNotNull(evaluator, nameof(evaluator));
			Check.IsNotNull(logger, nameof(logger));

			_permissionsManager = permissionsManager;
			_treeBuilder = treeBuilder;
			_evaluator = evaluator;
			_logger = logger.CreateContextLogger("Permissions");
		}

		/// <summary>
		/// Returns true only after SetTree has been called; on every false path the evaluator is
		/// left as it was.
		/// </summary>
		public bool TryPrimeTree(
			ISyncStoreAccess syncStoreAccess,
			string driveType,
			FileSystemId subscriptionFolderId,
			string storeKey)
		{
			Check.IsNotNull(syncStoreAccess, nameof(syncStoreAccess));
			Check.IsNotNullOrWhitespace(driveType, nameof(driveType));
			Check.IsNotNull(subscriptionFolderId, nameof(subscriptionFolderId));
			Check.IsNotNullOrWhitespace(storeKey, nameof(storeKey));

			try
			{
				IReadOnlyDictionary<string, CanonicalFilePermission>? permissionsLookup =
					_permissionsManager.GetCachedPermissionsLookup(driveType, storeKey);

				// A null lookup and an empty one are treated alike: either skips priming.
				if (permissionsLookup == null || permissionsLookup.Count == 0)
				{
					_logger.Log(LogType.Debug,
						"No in-memory permissions for subscription {subscriptionFolderId} (driveType={driveType}) " +
						"— skipping tree priming", subscriptionFolderId.UniqueId, driveType);
					return false;
				}

				// The read lock is released when this call returns, so building and installing the
				// tree run without it.
				var orderedFolderMappings = BuildFolderMappingsFromRemoteTree(syncStoreAccess);

				if (orderedFolderMappings.Count == 0)
				{
					_logger.Log(LogType.Warning,
						"Remote tree empty for subscription {subscriptionFolderId} — skipping tree priming",
						subscriptionFolderId.UniqueId);
					return false;
				}

				IPermissionTree tree = _treeBuilder.Build(permissionsLookup, orderedFolderMappings);
				// The root folder appears in these mappings under an empty path.
				_evaluator.SetTree(subscriptionFolderId, tree, orderedFolderMappings);
				_logger.Log(LogType.Info,
					"Primed permission tree for subscription {subscriptionFolderId} " +
					"with {permissionCount} permissions and {folderCount} folder mappings",
					subscriptionFolderId.UniqueId, permissionsLookup.Count, orderedFolderMappings.Count);

				return true;
			}
			catch (OperationCanceledException ex)
			{
				// Cancellation and database shutdown are logged as warnings and reported as false
				// instead of being thrown.
				_logger.Log(LogType.Warning, ex,
					"Operation cancelled. Failed to prime permission tree for subscription {subscriptionFolderId} " +
					"— evaluator remains fail-open", subscriptionFolderId.UniqueId);
				return false;
			}
			catch (DatabaseShutdownException ex)
			{
				_logger.Log(LogType.Warning, ex,
					"Database is shutting down. Failed to prime permission tree for subscription " +
					"{subscriptionFolderId} — evaluator remains fail-open",
					subscriptionFolderId.UniqueId);
				return false;
			}
			catch (Exception ex)
			{
				_logger.Log(LogType.Error, ex,
					"Unexpected error while priming permission tree for subscription {subscriptionFolderId}. " +
					"Rethrow.",
					subscriptionFolderId.UniqueId);
				throw;
			}
		}

		/// <summary>
		/// Loads the remote folder hierarchy from the SyncEngine's committed tree and walks it depth-first to
		/// derive folder id → relative path mappings.
		/// </summary>
		/// <param name="syncStoreAccess">
		/// An open, lockable <see cref="ISyncStoreAccess"/>.
		/// </param>
		/// <returns>
		/// A dictionary where key = folder id and value = relative path of the folder. The root folder maps to
		/// <see cref="string.Empty"/>. Empty when the remote state is null or the committed tree
		/// is the root commit.
		/// </returns>
		private Dictionary<string, string> BuildFolderMappingsFromRemoteTree(ISyncStoreAccess syncStoreAccess)
		{
			// Folder ids are compared ordinally, so ids that differ only in case become separate
			// keys.
			var orderedFolderMappings = new Dictionary<string, string>(StringComparer.Ordinal);

			using var readOperation = syncStoreAccess.Store.LockStoreForRead(nameof(PermissionTreePrimer));
			RemoteState? remoteState = readOperation.GetRemoteState();
			// Either case returns an empty map, which makes TryPrimeTree skip priming.
			if (remoteState == null || string.Equals(remoteState.Commit, SyncStoreCommit.CommitRootHash, StringComparison.Ordinal))
			{
				return orderedFolderMappings;
			}

			SyncStoreCommit commit = readOperation.ReadObject<SyncStoreCommit>(new ObjectHash(remoteState.Commit));
			var rootTreeHash = new ObjectHash(commit.Tree);

			// Depth-first walk from the root tree.
			var walkQueue = new Stack<(ObjectHash treeHash, string relativePath)>();
			// A stack gives depth-first order; the root tree starts with an empty path, so the
			// root folder maps to an empty string.
			walkQueue.Push((rootTreeHash, string.Empty));

			// One buffer is reused; each TryReadObject call overwrites it with the tree just read.
			var treeDeserializationBuffer = default(SyncStoreTree);

			while (walkQueue.Count > 0)
			{
				var (treeHash, relativePath) = walkQueue.Pop();

				// Because a missing tree's children are never pushed, its whole subtree is left
				// out of the map.
				if (!readOperation.TryReadObject(treeHash, out treeDeserializationBuffer))
				{
					_logger.Log(LogType.Warning,
						"Subtree not found in sync store during tree priming; skipping. TreeHash={treeHash}",
						treeHash);
					continue;
				}

				// Record this folder.
				orderedFolderMappings[treeDeserializationBuffer.Id.Value] = relativePath;

				// Push each child subtree with its joined relative path.
				foreach (var item in treeDeserializationBuffer.Objects)
				{
					// File entries are ignored, so the map holds folders only.
					if (item.Type == TreeItemType.Tree)
					{
						// Children of the root get their bare name, and deeper ones are joined
						// with the platform separator: root child A, then its child B, gives A\B
						// on Windows.
						string childRelativePath = string.IsNullOrEmpty(relativePath)
							? item.Name
							: Path.Combine(relativePath, item.Name);
						walkQueue.Push((new ObjectHash(item.Hash), childRelativePath));
					}
				}
			}

			// When a folder id is reached along two paths, the map keeps the path popped last,
			// because each later read overwrites the entry.
			return orderedFolderMappings;
		}
	}
}
