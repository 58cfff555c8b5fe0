/*
 * Tries to prime a subscription's permission tree from sync store access, returning whether it
 * succeeded.
 */
using Melvitia.FileSystem.Common.Contracts;

namespace Melvitia.Core.Permissions
{
	internal interface IPermissionTreePrimer
	{
		bool TryPrimeTree(
			ISyncStoreAccess syncStoreAccess,
			string driveType,
			FileSystemId subscriptionFolderId,
			string storeKey);
	}
}
