/*
 * Keeps permission trees per subscription folder: a tree is set with an urn-to-relative-path map,
 * removed by folder id, queried for read-only state, and searched by folder urn.
 */
using Melvitia.Core.Permissions.Tree;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.Permissions
{
	internal interface IPermissionEvaluator
	{
		bool IsReadOnly(
			FileSystemId parentFolderId,
			FileSystemId subscriptionFolderId);

		void SetTree(
			FileSystemId subscriptionFolderId,
			IPermissionTree tree,
			System.Collections.Generic.IReadOnlyDictionary<string, string> urnToRelativePath);

		void RemoveTree(FileSystemId subscriptionFolderId);

		FileSystemId TryFindSubscriptionForFolderUrn(string parentFolderUrn);
	}
}
