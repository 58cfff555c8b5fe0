using Autodesk.Common.IO;
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model.Store;
using System;
using System.Collections.Generic;
using System.Linq;
using IFileSystem = Melvitia.Common.Contracts.Interfaces.IFileSystem;

namespace Melvitia.Core
{
	/// <summary>
	/// Handles finding placeholders at database locations that match entities with location mismatches.
	/// This implements the "same level files/folders" aggressive duplicate detection where we check
	/// the database path to find potential duplicates that weren't in our recursive scan.
	/// </summary>
	internal sealed class WorkspaceScannerDuplicatePlaceholderChecker : IWorkspaceScannerDuplicatePlaceholderChecker
	{
		private readonly IFileSystem _fileSystem;
		private readonly Melvitia.FileSystem.Common.Contracts.IWorkspaceGatherer _workspaceGatherer;
		private readonly IWorkspaceScannerDuplicateHandler _duplicateHandler;
		private readonly ILogger _logger;

		/// <summary>
		/// Initializes a new instance of the <see cref="WorkspaceScannerDuplicatePlaceholderChecker"/>class.
		/// </summary>
		/// <param name="fileSystem">The file system abstraction.</param>
		/// <param name="workspaceGatherer">The workspace gatherer for placeholder operations.</param>
		/// <param name="duplicateHandler">The duplicate handler for comparing found entities.</param>
		/// <param name="logger">The logger.</param>
		public WorkspaceScannerDuplicatePlaceholderChecker(
			IFileSystem fileSystem,
			Melvitia.FileSystem.Common.Contracts.IWorkspaceGatherer workspaceGatherer,
			IWorkspaceScannerDuplicateHandler duplicateHandler,
			ILogger logger)
		{
			fileSystem.IsNotNull(nameof(fileSystem));
			workspaceGatherer.IsNotNull(nameof(workspaceGatherer));
			duplicateHandler.IsNotNull(nameof(duplicateHandler));
			logger.IsNotNull(nameof(logger));

			_fileSystem = fileSystem;
			_workspaceGatherer = workspaceGatherer;
			_duplicateHandler = duplicateHandler;
			_logger = logger.CreateContextLogger([nameof(WorkspaceScannerDuplicatePlaceholderChecker)]);
		}

		/// <summary>
		/// Checks for duplicates at database locations for entities with location mismatches.
		/// This only runs for full scans and only for files/folders that already have placeholders
		/// (indicated by having entries in the database).
		/// </summary>
		/// <param name="scanType">The type of workspace scan being performed.</param>
		/// <param name="workspaceIdsToEntities">All workspace entities from the current scan.</param>
		/// <param name="collections">The database collections for finding database locations.</param>
		/// <param name="onDuplicateFound">Action to perform when a duplicate is found.</param>
		public void CheckForDuplicatesAtDatabaseLocations(
			IWorkspaceScannerAnalyticsData.WorkspaceScanType scanType,
			Dictionary<SyncObjectId, IWorkspaceGatheredEntity> workspaceIdsToEntities,
			WorkspaceScannerDatabaseCollections collections,
			Action<SyncObjectId, IWorkspaceGatheredEntity, IWorkspaceGatheredEntity> onDuplicateFound)
		{
			onDuplicateFound.IsNotNull(nameof(onDuplicateFound));

			if (!WorkspaceScanner.IsFullScan(scanType))
			{
				_logger.Log(LogType.Info, "Skipping database location duplicate check - not a full scan");
				return;
			}

			_logger.Log(LogType.Info, "Checking for duplicates at database locations for entities with location mismatches");

			// Create a enumerable copy to avoid modifying during enumeration
			var entityList = workspaceIdsToEntities.ToList();

			// Iterates a snapshot so onDuplicateFound can add to or remove from
			// workspaceIdsToEntities without breaking enumeration.
			foreach (var kvp in entityList)
			{
				var uniqueId = kvp.Key;
				var workspaceEntity = kvp.Value;

				// First, check if this entity even exists in the database from a previous scan
				if (!collections.IdToPath.TryGetValue(uniqueId, out var databasePath))
				{
					// This is a new entity, not in database, so no database location to check a duplicate at
					continue;
				}

				// Check if there's a location mismatch for this entity
				// Convert string database path to FileSystemPath for comparison
				var databaseFileSystemPath = new FileSystemPath(databasePath);
				// Paths compare as FileSystemPath rather than raw strings, so the database string
				// is wrapped first.
				if (workspaceEntity.FileSystemPath.Equals(databaseFileSystemPath))
				{
					// No location mismatch, so check not needed - entity is exactly where expected
					continue;
				}

				// Anything not a gathered file is handled as a folder, which picks the folder
				// existence check and folder gather below.
				var isFile = workspaceEntity is Melvitia.FileSystem.Common.Contracts.IWorkspaceGatheredFile;

				// Check if there's a placeholder at the database location
				if (ExistsAtDatabaseLocation(uniqueId, databasePath, isFile))
				{
					// Found a placeholder at the database location, gather it and compare
					IWorkspaceGatheredEntity? databaseLocationEntity = null;
					// A failed or empty gather skips only this entity; the rest of the scan keeps
					// going.
					try
					{
						if (isFile)
						{
							databaseLocationEntity = _workspaceGatherer.TryGatherFile(new FilePath(databasePath));
						}
						else
						{
							databaseLocationEntity = _workspaceGatherer.TryGatherFolder(new FolderPath(databasePath));
						}

						if (databaseLocationEntity == null)
						{
							_logger.Log(LogType.Warning, "Could not gather entity at database location {databasePath}", databasePath);
							continue;
						}
					}
					catch (Exception ex)
					{
						_logger.Log(LogType.Warning, null, null, ex, "Failed to gather entity at database location {databasePath}", databasePath);
						continue;
					}

					_logger.Log(LogType.Debug,
						"Found duplicate {entityType} with ID {uniqueId} at database location {databasePath} and current location {currentPath}",
						isFile ? "file" : "folder",
						uniqueId,
						databasePath,
						workspaceEntity.FileSystemPath);

					// The database-location entity is passed as the post-scan side, so the handler
					// weighs it against the entity found by the recursive scan.
					var compareResult = _duplicateHandler.CompareWorkspaceEntities(
						existingEntity: workspaceEntity,
						incomingEntity: databaseLocationEntity,
						(path) =>
						{
							// In the scope of this scan, there's a high likelihood that the database entities are also gone - that's why we got into this conflict check!
							// This check is here to favor entities that are still present in the file system, and yet tied to a different database path,
							// as those are likely to be the same.
							if (collections.PathToHash.TryGetValue(path.Value, out var hash))
							{
								// A path only counts as backed by the database if its hash
								// resolves to a stored record of the same kind, file or tree.
								if (isFile)
								{
									collections.FileByHash.TryGetValue(hash, out SyncStoreFile? file);
									return file != null;
								}
								else
								{
									collections.TreeByHash.TryGetValue(hash, out SyncStoreTree? tree);
									return tree != null;
								}
							}
							return false;
						});
					// Every result other than PlaceholderWins keeps the current location, so ties
					// and unknown results favour the scanned entity.
					if (compareResult == WorkspaceEntityComparisonResult.PreferIncoming)
					{
						// The database location wins - the placeholder keeps its database entity,
						// and the workspace entity is treated as the duplicate
						_logger.Log(LogType.Debug, "Duplicate resolution: keeping database location {databasePath}, removing current location {currentPath}",
							databasePath,
							workspaceEntity.FileSystemPath);

						// The callback receives (id, keeper, duplicate); the argument order is the
						// only thing that carries which side won.
						onDuplicateFound(uniqueId, databaseLocationEntity, workspaceEntity);
					}
					else
					{
						// The workspace entity wins - it keeps its current location,
						// and the database location entity is treated as the duplicate
						_logger.Log(LogType.Debug, "Duplicate resolution: keeping current location {currentPath}, removing database location {databasePath}",
							workspaceEntity.FileSystemPath,
							databasePath);

						onDuplicateFound(uniqueId, workspaceEntity, databaseLocationEntity);
					}
					
				}

			}
		}
		/// <summary>
		/// Checks if there's a placeholder at the specified database location.
		/// </summary>
		/// <param name="uniqueId">The unique ID to verify.</param>
		/// <param name="databasePath">The database path to check.</param>
		/// <param name="isFile">Whether we're looking for a file or folder placeholder.</param>
		/// <returns>True if a placeholder with the matching ID exists at the database location.</returns>
		private bool ExistsAtDatabaseLocation(SyncObjectId uniqueId, string databasePath, bool isFile)
		{
			// Ensure we are using extended paths from all environments. Note that the database has extended paths while environments don't.
			var extendedFileSystemPath = new FileSystemPath(databasePath).GetExtendedFileSystemPath();

			try
			{
				if (isFile)
				{
					if (!_fileSystem.FileExists(extendedFileSystemPath))
					{
						_logger.Log(LogType.Info, "No file found at database location {databasePath}", databasePath);
						return false;
					}

					// Do get placeholder identity here as the file may not be gatherable
					var placeholderId = _workspaceGatherer.GetPlaceholderInfoForPath(new FilePath(databasePath)).Item1;
					// Matching ID is required, so a different item that happens to occupy the old
					// path is never treated as a duplicate.
					if (placeholderId.UniqueId == uniqueId)
					{
						_logger.Log(LogType.Debug, "Found duplicate file with ID {uniqueId} at database location {databasePath}", uniqueId, databasePath);
						return true;
					}

					_logger.Log(LogType.Info, "File at database location {databasePath} has different ID {gatheredId}, expected {uniqueId}",
						databasePath, placeholderId.UniqueId.Value, uniqueId);
					return false;
				}
				else
				{
					if (!_fileSystem.DirectoryExists(extendedFileSystemPath))
					{
						_logger.Log(LogType.Info, "No folder found at database location {databasePath}", databasePath);
						return false;
					}

					// Do get placeholder identity here as the folder may not be gatherable
					var placeholderId = _workspaceGatherer.GetPlaceholderIdentityForPath(databasePath);
					if (placeholderId.UniqueId == uniqueId)
					{
						_logger.Log(LogType.Debug, "Found duplicate folder with ID {uniqueId} at database location {databasePath}", uniqueId, databasePath);
						return true;
					}

					_logger.Log(LogType.Info, "Folder at database location {databasePath} has different ID {gatheredId}, expected {uniqueId}",
						databasePath, placeholderId.UniqueId.Value, uniqueId);
					return false;
				}
			}
			catch (Exception ex)
			{
				// Any failure while probing counts as "nothing there", which makes the caller skip
				// this entity instead of aborting the scan.
				_logger.Log(LogType.Info, null, null, ex, "Failed to check entity at database location {databasePath}", databasePath);
				return false;
			}
		}
	}
}
