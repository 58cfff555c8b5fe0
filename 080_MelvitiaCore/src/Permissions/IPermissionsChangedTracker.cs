/*
 * Records permission changes per subscription folder, for the whole subscription or for specific
 * folder ids, and yields them through TakeChanged as an apply request.
 */
using System.Collections.Generic;
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.Permissions
{
	internal interface IPermissionsChangedTracker
	{
		void MarkFullSubscriptionChanged(FileSystemId subscriptionFolderId);
		void MarkFoldersChanged(FileSystemId subscriptionFolderId, IReadOnlyCollection<string> folderIds);

		PermissionApplyRequest TakeChanged(FileSystemId subscriptionFolderId);
	}
}
