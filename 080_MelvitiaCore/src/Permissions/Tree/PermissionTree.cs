/*
 * Answers whether a relative path is read-only by walking the builder's nodes from the root, one
 * path segment at a time.
 */
using Autodesk.Extensions;
using Melvitia.RemoteFileSystem.Contracts;
using System;

namespace Melvitia.Core.Permissions.Tree
{
	/// <summary>
	/// Tree representing the permission hierarchy of a single subscription.
	/// Built from a flat list of permission records. Read-only after construction.
	/// </summary>
	internal sealed class PermissionTree : IPermissionTree
	{
		private static readonly char[] PathSeparators = new[] { System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar };
		private readonly PermissionTreeNode _root;

		internal PermissionTree(PermissionTreeNode root)
		{
			Check.IsNotNull(root, nameof(root));
			_root = root;
		}

		public bool IsReadOnly(string relativePath)
		{
			Check.IsNotNull(relativePath, nameof(relativePath));
			if (relativePath.Length == 0)
			{
				// An empty path asks about the root itself, and a root without a permission counts
				// as the default value.
				return !(_root.Permission ?? default(CanonicalFilePermission)).IsUploadOrHigher();
			}

			string[] segments = relativePath.Split(PathSeparators, StringSplitOptions.RemoveEmptyEntries);

			PermissionTreeNode node = _root;
			var effectivePermission = _root.Permission ?? default(CanonicalFilePermission);

			foreach (string segment in segments)
			{
				if (!node.Children.TryGetValue(segment, out PermissionTreeNode? child))
				{
					// Segments below the deepest known node inherit from it, so an unknown
					// subfolder takes its nearest recorded ancestor's level.
					break;
				}

				node = child;
				if (node.Permission.HasValue)
				{
					effectivePermission = node.Permission.Value;
				}
			}

			// The deepest explicit permission on the path decides; for example, with only A
			// recorded, A\B\C is judged by A's level.
			return !effectivePermission.IsUploadOrHigher();
		}
	}
}
