using System;
using System.Linq;
using System.IO;

namespace callback.ShellBoost.Core.Utilities {
    /// <summary>
    /// Provides data for the file system events raised by <see cref="LocalFileSystemWatcher"/>.
    /// </summary>
    public class LocalFileSystemWatcherEventArgs : EventArgs {
        #region Constructor
        /// <summary>
        /// EventTime is taken with DateTime.Now when the object is built, not from the file system.
        /// The Deleted/Created pairing window is measured on this value.
        /// </summary>
        internal LocalFileSystemWatcherEventArgs(string path, string oldPath, WatcherChangeTypes action, DateTime creationTime, DateTime lastModificationTime, DateTime lastChangeTime, DateTime lastAccessTime, ulong allocatedLength, long size, FileAttributes attributes, uint reparsePointTag, ulong id, ulong parentId, ulong? oldParentId, string volumeGuid) {
            EventTime = DateTime.Now;
            Path = path;
            OldPath = oldPath;
            Action = action;
            CreationTime = creationTime;
            LastModificationTime = lastModificationTime;
            LastChangeTime = lastChangeTime;
            LastAccessTime = lastAccessTime;
            AllocatedLength = allocatedLength;
            Size = size;
            Attributes = attributes;
            ReparsePointTag = reparsePointTag;
            Id = LocalFileSystemWatcher.ToGuidId(id);
            ParentId = LocalFileSystemWatcher.ToGuidId(parentId);
            VolumeGuid = volumeGuid;
            // OldParentId stays null unless a parent id was supplied, which happens only for
            // renames.
            if(oldParentId != null && oldParentId.HasValue) {
                this.OldParentId = LocalFileSystemWatcher.ToGuidId(((ulong?)oldParentId).Value);
            }
        }
        #endregion // Constructor

        #region Public Properties
        /// <summary>
        /// Gets the current path of the item.
        /// Useful for <see cref="WatcherChangeTypes.Created"/>, <see cref="WatcherChangeTypes.Changed"/>,
        /// <see cref="WatcherChangeTypes.Deleted"/> and <see cref="WatcherChangeTypes.Renamed"/> destination path changes.
        /// </summary>
        public string Path { get; }
        /// <summary>
        /// Gets the origin path of the item (before renaming on same path or moving to a different path).
        /// Useful for <see cref="WatcherChangeTypes.Renamed"/>.
        /// </summary>
        public string OldPath { get; }
        /// <summary>
        /// Gets the change that happened.
        /// </summary>
        public WatcherChangeTypes Action { get; }
        /// <summary>
        /// Gets the time the file or directory was created.
        /// </summary>
        public DateTime CreationTime { get; }
        /// <summary>
        /// Gets the time the file or directory was last written to.
        /// </summary>
        public DateTime LastModificationTime { get; }
        /// <summary>
        /// Gets the time the file or directory metadata was last changed.
        /// </summary>
        public DateTime LastChangeTime { get; }
        /// <summary>
        /// Gets the time the file or directory was last accessed.
        /// </summary>
        public DateTime LastAccessTime { get; }
        /// <summary>
        /// Gets the number of bytes allocated.
        /// </summary>
        public ulong AllocatedLength { get; }
        /// <summary>
        /// Gets the number of bytes valid.
        /// </summary>
        public long Size { get; }
        /// <summary>
        /// Gets file attributes.
        /// </summary>
        public FileAttributes Attributes { get; }
        /// <summary>
        /// Gets the reparse point tag.
        /// This value is only valid for the following scenarios:
        /// <para>
        /// The file or directory is a reparse point and the caller has the FILE_READ_ATTRIBUTES access right.
        /// </para>
        /// <para>
        /// If a DLL is injected into the process, the monitoring process may think that the files are reparse points.
        /// </para>
        /// </summary>
        public uint ReparsePointTag { get; }
        /// <summary>
        /// The file identifier.
        /// The identifier value is maintained after renames and other file system operations.
        /// To determine if two file system objects are identical with no possibility of error due to changing paths,
        /// such as in a security impersonation scenario, the uniform resource locator (URL)
        /// scheme application should compare file IDs instead of paths.
        /// </summary>
        /// <remarks>
        /// Converted from the identifier returned by <c>ReadDirectoryChangesExW</c>.
        /// Can be converted back to uint64 id by using <see cref="LocalFileSystemWatcher.ToUInt64Id(Guid)"/>.
        /// </remarks>
        public Guid Id { get; }
        /// <summary>
        /// The file/directory parent identifier.
        /// </summary>
        /// <remarks>
        /// Converted from the identifier returned by <c>ReadDirectoryChangesExW</c>.
        /// Can be converted back to uint64 id by using <see cref="LocalFileSystemWatcher.ToUInt64Id(Guid)"/>.
        /// </remarks>
        public Guid ParentId { get; }
        /// <summary>
        /// Ids are unique only within a volume, so rename pairing compares this value together with
        /// Id.
        /// </summary>
        public string VolumeGuid { get; }
        /// <summary>
        /// Gets a null value or the source file/directory parent identifier, aka Folder ID,
        /// which is useful mainly when the value of <see cref="Action"/> is
        /// <see cref="WatcherChangeTypes.Renamed"/>.
        /// </summary>
        public Guid? OldParentId { get; }
        /// <summary>
        /// When the event was emmited.
        /// </summary>
        public DateTime EventTime { get; }
        #endregion // Public Properties

        #region Public Methods
        /// <summary>
        /// Diagnostic text, for example: Renamed {id} Path:'new' OldPath:'old' OldParentId:{guid}.
        /// </summary>
        public override string ToString() {
            string e = Action.ToString() + " " + Id.ToString();
            if(Path != null) {
                e += " Path:'" + Path + "'";
            }
            if(OldPath != null) {
                e += " OldPath:'" + OldPath + "'";
            }
            if(OldParentId != null) {
                e += " OldParentId:" + OldParentId.Value.ToString();
            }
            return e;
        }
        #endregion // Public Methods
    }
}
