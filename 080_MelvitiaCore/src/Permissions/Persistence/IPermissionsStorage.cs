/*
 * Declares permission storage keyed by folder id, where each written row carries a permission
 * level, an inheritance flag and a last backtracked time. Rows are added or updated, overwritten
 * in full, read, listed where unapplied, marked applied, deleted or cleared, and writes and
 * deletes return an int.
 */
using System.Collections.Generic;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Permissions.Persistence
{
	internal interface IPermissionsStorage
	{
		int AddOrUpdate(
			IEnumerable<(string folderId, CanonicalFilePermission permissionLevel, bool isInherited, System.DateTime lastBacktracked)> permissions);

		int OverwriteAll(
			IEnumerable<(string folderId, CanonicalFilePermission permissionLevel, bool isInherited, System.DateTime lastBacktracked)> permissions);

		IReadOnlyList<PermissionDbModel> GetAll();
		PermissionDbModel Get(string folderId);
		IReadOnlyCollection<string> GetUnappliedFolderIds();
		MarkAppliedResult MarkApplied(IReadOnlyCollection<AppliedFolderPermission> folders);
		int Delete(IReadOnlyCollection<string> folderIds);
		int Clear();
	}

	/// <summary>
	/// Creates and deletes stores by drive type and store key, and is disposable.
	/// </summary>
	internal interface IPermissionsStorageFactory : System.IDisposable
	{
		IPermissionsStorage CreatePermissionsStorage(string driveType, string storeKey);

		void DeletePermissionsStorage(string driveType, string storeKey);
	}
}
