/*
 * Manages stored folder permissions addressed by drive type and store key. Remote permissions are
 * processed for a subscription folder, then read back, marked as applied, listed where still
 * unapplied, and deleted for chosen folders or entirely. All but two operations are asynchronous
 * with a cancellation token, and an event reports permission changes.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Core.Permissions.Persistence;
using Melvitia.Core.Permissions.Notifications;
using Melvitia.FileSystem.Common.Contracts;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Permissions
{
	internal interface IPermissionsManager
	{
		event EventHandler<PermissionsChangedEventArgs> PermissionsChanged;

		Task ProcessPermissionsAsync(
			string driveType,
			FileSystemId subscriptionFolderId,
			string storeKey,
			IReadOnlyList<RemoteFolderPermission> permissions,
			CancellationToken ct);

		Task<IReadOnlyList<PermissionDbModel>> GetPermissionsAsync(
			string driveType,
			string storeKey,
			CancellationToken ct);

		Task MarkPermissionsAppliedAsync(
			string driveType,
			string storeKey,
			IReadOnlyCollection<AppliedFolderPermission> folders,
			CancellationToken ct);

		Task<IReadOnlyCollection<string>> GetUnappliedFolderIdsAsync(
			string driveType,
			string storeKey,
			CancellationToken ct);

		/// <summary>
		/// Synchronous lookup from a string key to a canonical permission, read from a cache
		/// instead of awaiting storage.
		/// </summary>
		IReadOnlyDictionary<string, CanonicalFilePermission> GetCachedPermissionsLookup(
			string driveType,
			string storeKey);

		Task DeleteFolderPermissionsAsync(
			string driveType,
			FileSystemId subscriptionFolderId,
			string storeKey,
			IReadOnlyCollection<string> folderIds,
			CancellationToken ct);

		void DeletePermissions(
			string driveType,
			FileSystemId subscriptionFolderId,
			string storeKey);
	}
}
