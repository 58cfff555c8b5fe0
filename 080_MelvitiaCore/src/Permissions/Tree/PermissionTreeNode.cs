using System;
using System.Collections.Generic;
using Melvitia.RemoteFileSystem.Contracts;

namespace Melvitia.Core.Permissions.Tree
{
	/// <summary>
	/// A node in the permission tree. Uses case-insensitive name comparison.
	/// </summary>
	internal sealed class PermissionTreeNode
	{
		/// <summary>
		/// Permission at this path. <c>null</c> means no ACL record exists at this
		/// level — the permission is inherited from a parent.
		/// </summary>
		internal CanonicalFilePermission? Permission { get; set; }

		/// <summary>
		/// Child nodes keyed by <b>filesystem name</b> (not folderId).
		/// Case-insensitive for Windows compatibility.
		/// </summary>
		internal Dictionary<string, PermissionTreeNode> Children { get; }
			= new(StringComparer.OrdinalIgnoreCase);
	}
}
