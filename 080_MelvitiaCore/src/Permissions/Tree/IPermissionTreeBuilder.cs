/*
 * Builds a permission tree from either stored permission rows or a cached lookup, each paired with
 * a map from folder id to relative path.
 */
using System.Collections.Generic;
using Melvitia.Core.Permissions.Persistence;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Permissions.Tree

{
	internal interface IPermissionTreeBuilder
	{
		IPermissionTree Build(IReadOnlyList<PermissionDbModel> permissions, IReadOnlyDictionary<string, string> folderIdToRelativePath);

		IPermissionTree Build(IReadOnlyDictionary<string, CanonicalFilePermission> permissionsLookup, IReadOnlyDictionary<string, string> folderIdToRelativePath);
	}
}
