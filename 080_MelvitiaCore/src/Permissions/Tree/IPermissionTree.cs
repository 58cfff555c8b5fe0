/*
 * Answers whether a relative path is read-only.
 */
namespace Melvitia.Core.Permissions.Tree
{
	internal interface IPermissionTree
	{
		bool IsReadOnly(string relativePath);
	}
}
