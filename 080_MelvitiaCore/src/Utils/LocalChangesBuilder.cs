using Melvitia.Common.Utilities.ExtensionMethods;
using Melvitia.FileSystem.Common.Contracts;
using SyncEngine.Model;
using System.Collections.Generic;

namespace Melvitia.Core.Utils
{
	/// <summary>
	/// Helper class to combine <see cref="ILocalChange"/>s
	/// into one large ILocalChange, with a few conveniences:
	/// <list type="bullet">
	/// <item>Allows dictionary lookup of files and folders by their ID.
	/// </item>
	/// <item>Removed duplicates.</item>
	/// </list>
	/// Use this like a HashSet.
	/// </summary>
	internal sealed class LocalChangesBuilder
	{
		private readonly Dictionary<SyncObjectId, SyncFile> _files = new();
		private readonly Dictionary<SyncObjectId, SyncFolder> _folders = new();
		private readonly HashSet<SyncObjectId> _deletedFiles = new();
		private readonly HashSet<SyncObjectId> _deletedFolders = new();

		public IReadOnlyCollection<SyncFile> CurrentFiles => _files.Values;

		public IReadOnlyCollection<SyncFolder> CurrentFolders => _folders.Values;

		public IReadOnlyCollection<SyncObjectId> DeletedFiles => _deletedFiles;

		public IReadOnlyCollection<SyncObjectId> DeletedFolders => _deletedFolders;

		/// <summary>
		/// First writer wins: a file or folder already held under the same ID is not replaced by a
		/// later change. Deletions are plain sets, so an ID can appear both as current and as
		/// deleted.
		/// </summary>
		public void UnionWith(ILocalChange change)
		{
			UnionSyncObjectsById(_files, change.CurrentFiles);
			UnionSyncObjectsById(_folders, change.CurrentFolders);
			_deletedFiles.UnionWith(change.DeletedFiles);
			_deletedFolders.UnionWith(change.DeletedFolders);
		}

		public void UnionWith(IEnumerable<ILocalChange> changes)
		{
			foreach (var change in changes)
			{
				UnionWith(change);
			}
		}

		private static void UnionSyncObjectsById<T>(IDictionary<SyncObjectId, T> dictionary, IEnumerable<T> syncObjects)
			where T : SyncObject
		{
			foreach (var syncObject in syncObjects)
			{
				// TryAdd keeps the earlier object; e.g. merging changes A then B that both carry
				// ID 5 leaves A's version.
				dictionary.TryAdd(syncObject.Id, syncObject);
			}
		}
	}
}
