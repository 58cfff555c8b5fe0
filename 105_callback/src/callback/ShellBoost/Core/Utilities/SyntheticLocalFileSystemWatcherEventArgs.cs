/*
 * Describes a file-system change event built by combining other events. It stores the file ids
 * alongside the base data, plus a flag and the list of events it was built from.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace callback.ShellBoost.Core.Utilities
{
	public sealed class SyntheticLocalFileSystemWatcherEventArgs : LocalFileSystemWatcherEventArgs
	{
		internal ulong _id;
		internal ulong _parentId;
		internal ulong? _oldParentId;
		internal bool _invalid;

		internal List<LocalFileSystemWatcherEventArgs> _sourceEvents;

		internal SyntheticLocalFileSystemWatcherEventArgs(
			string path, string oldPath, WatcherChangeTypes action,
			DateTime creationTime, DateTime lastModificationTime, DateTime lastChangeTime, DateTime lastAccessTime,
			ulong allocatedLength, long size, FileAttributes attributes, uint reparsePointTag,
			ulong id, ulong parentId, ulong? oldParentId,
			string volumeGuid) : base(path, oldPath, action,
			creationTime, lastModificationTime, lastChangeTime, lastAccessTime,
			allocatedLength, size, attributes, reparsePointTag,
			id, parentId, oldParentId,
			volumeGuid)
		{
			_id = id;
			_parentId = parentId;
			_oldParentId = oldParentId;
		}

		/// <summary>
		/// Returns a read-only view of the source events, or an empty array when none were
		/// recorded, so callers never get null.
		/// </summary>
		public IReadOnlyList<LocalFileSystemWatcherEventArgs> SourceEvents
		{
			get
			{
				if (_sourceEvents != null)
					return _sourceEvents.AsReadOnly();

				return Array.Empty<LocalFileSystemWatcherEventArgs>();
			}
		}
	}
}
