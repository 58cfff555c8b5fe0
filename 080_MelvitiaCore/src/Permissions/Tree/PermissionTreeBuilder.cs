/*
 * Turns flat folder-id permissions plus a folder-id-to-path map into a PermissionTree. One
 * overload takes persisted records and the other takes the in-memory lookup; both follow the same
 * steps. Each id is resolved to its path, and the path is split on either separator and walked
 * from the root. Missing nodes are created without a permission so they inherit, and the last node
 * receives the level.
 */
using Autodesk.Common.Logging;
using Autodesk.Extensions;
using Melvitia.Core.Permissions.Persistence;
using Melvitia.RemoteFileSystem.Contracts;
using System;
using System.Collections.Generic;

namespace Melvitia.Core.Permissions.Tree
{
	/// <summary>
	/// Builds an <see cref="IPermissionTree"/> from a flat list of permission DTOs and
	/// a folder-id-to-relative-path mapping.
	/// </summary>
	internal sealed class PermissionTreeBuilder : IPermissionTreeBuilder
	{
		private static readonly char[] PathSeparators = new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
		private readonly ILogger _logger;

		public PermissionTreeBuilder(ILogger logger)
		{
			Check.IsNotNull(logger, nameof(logger));
			_logger = logger.CreateContextLogger("Permissions");
		}

		public IPermissionTree Build(
			IReadOnlyList<PermissionDbModel> permissions,
			IReadOnlyDictionary<string, string> folderIdToRelativePath)
		{
			Check.IsNotNull(permissions, nameof(permissions));
			Check.IsNotNull(folderIdToRelativePath, nameof(folderIdToRelativePath));

			// The root starts at None, which every path without a recorded ancestor inherits
			// unless a record maps to the empty root path.
			var root = new PermissionTreeNode { Permission = CanonicalFilePermission.None };
			int skipped = 0;

			foreach (PermissionDbModel record in permissions)
			{
				// Unresolvable ids are counted and skipped rather than failing the build.
				if (!folderIdToRelativePath.TryGetValue(record.FolderId, out string? relativePath))
				{
					skipped++;
					_logger.Log(LogType.Warning,
						"Could not resolve folder {folderId} to a path — skipping. Root permission covers via inheritance.",
						record.FolderId);
					continue;
				}

				// An empty path is the root folder, so its record replaces the starting None.
				if (string.IsNullOrEmpty(relativePath))
				{
					root.Permission = record.PermissionLevel;
					continue;
				}

				string[] segments = relativePath.Split(PathSeparators, StringSplitOptions.RemoveEmptyEntries);

				var node = root;
				foreach (string segment in segments)
				{
					if (!node.Children.TryGetValue(segment, out PermissionTreeNode? child))
					{
						// Intermediate folders get nodes with a null permission; a later record
						// for that folder fills it in.
						child = new PermissionTreeNode();
						node.Children[segment] = child;
					}

					node = child;
				}

				// Paths that match case-insensitively share a node, so a later record for the same
				// node overwrites an earlier one.
				node.Permission = record.PermissionLevel;
			}

			_logger.Log(LogType.Trace, "Built permission tree with {total} records ({skipped} unresolvable)",
				permissions.Count, skipped);
			return new PermissionTree(root);
		}

		public IPermissionTree Build(
			IReadOnlyDictionary<string, CanonicalFilePermission> permissionsLookup,
			IReadOnlyDictionary<string, string> folderIdToRelativePath)
		{
			Check.IsNotNull(permissionsLookup, nameof(permissionsLookup));
			Check.IsNotNull(folderIdToRelativePath, nameof(folderIdToRelativePath));

			// Same steps as the list overload; entries are visited in the dictionary's enumeration
			// order, which decides which of two records for one node wins.
			var root = new PermissionTreeNode { Permission = CanonicalFilePermission.None };
			int skipped = 0;

			foreach (KeyValuePair<string, CanonicalFilePermission> entry in permissionsLookup)
			{
				string folderId = entry.Key;
				CanonicalFilePermission permissionLevel = entry.Value;

				if (!folderIdToRelativePath.TryGetValue(folderId, out string? relativePath))
				{
					skipped++;
					_logger.Log(LogType.Warning,
						"Could not resolve folder {folderId} to a path — skipping. Root permission covers via inheritance.",
						folderId);
					continue;
				}

				if (string.IsNullOrEmpty(relativePath))
				{
					root.Permission = permissionLevel;
					continue;
				}

				string[] segments = relativePath.Split(PathSeparators, StringSplitOptions.RemoveEmptyEntries);

				var node = root;
				foreach (string segment in segments)
				{
					if (!node.Children.TryGetValue(segment, out PermissionTreeNode? child))
					{
						child = new PermissionTreeNode();
						node.Children[segment] = child;
					}

					node = child;
				}

				node.Permission = permissionLevel;
			}

			_logger.Log(LogType.Trace, "Built permission tree from in-memory lookup with {total} entries ({skipped} unresolvable)",
				permissionsLookup.Count, skipped);
			return new PermissionTree(root);
		}
	}
}
