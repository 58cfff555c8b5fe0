/*
 * Holds a folder id paired with the permission level applied locally, and sets or clears a path's
 * ReadOnly attribute. FileAttributeSetter reads the current attributes through one file-system
 * dependency and writes the change through the event-ignoring one. It skips the write when the
 * flag already has the wanted value.
 */
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.ExtensionMethods;
using System.IO;

#nullable enable

namespace Melvitia.Core.Permissions
{
    #region Data contracts *************************************************************************

    /// <summary>
    /// A single folder's permission record as applied on the local file system.
    /// </summary>
    internal sealed record AppliedFolderPermission(string FolderId, Melvitia.RemoteFileSystem.Contracts.CanonicalFilePermission Level);

    #endregion //  Data contracts

    #region File attributes ************************************************************************

    /// <summary>
    /// Sets local file-system attributes through
    /// <see cref="IFileSystemIgnoreTriggeredEvents"/>, so the resulting attribute changes are not
    /// picked up as if they were user edits.
    /// </summary>
    internal sealed class FileAttributeSetter : IFileAttributeSetter
    {
        private readonly IFileSystem _fileSystem;
        private readonly IFileSystemIgnoreTriggeredEvents _fileSystemIgnoreTriggeredEvents;

        public FileAttributeSetter(IFileSystem fileSystem, IFileSystemIgnoreTriggeredEvents fileSystemIgnoreTriggeredEvents)
        {
            _fileSystem = fileSystem;
            _fileSystemIgnoreTriggeredEvents = fileSystemIgnoreTriggeredEvents;
        }

        public void SetReadOnly(string localPath, bool isReadOnly)
        {
            Check.IsNotNullOrWhitespace(localPath, nameof(localPath));

            string extendedPath = localPath.GetExtendedPath();
            // The extended path is used for both this read and the later write, so both act on the
            // same path.
            FileAttributes existingAttributes = _fileSystem.GetAttributes(extendedPath);
            bool isReadOnlySet = (existingAttributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            // No write happens when the flag already matches, so repeated calls with the same
            // value leave the file untouched.
            if (isReadOnlySet == isReadOnly)
            {
                return;
            }

            // Only the ReadOnly bit changes; for Archive plus ReadOnly with isReadOnly false, the
            // result is Archive alone.
            FileAttributes newFileAttributes =
                isReadOnly ?
                existingAttributes | FileAttributes.ReadOnly :
                existingAttributes & ~FileAttributes.ReadOnly;

            _fileSystemIgnoreTriggeredEvents.SetAttributes(extendedPath, newFileAttributes);
        }
    }

    #endregion //  File attributes
}
