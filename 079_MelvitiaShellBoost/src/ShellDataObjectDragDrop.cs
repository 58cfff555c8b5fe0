using System.Collections.Generic;
using System.Linq;
using System.Text;
using Melvitia.Common.Contracts.Shell;
using Melvitia.Common.Contracts.Shell.Interfaces;
using Autodesk.Common.IO;
using Autodesk.Common.Windows.Win32.NativeHelpers;
using Melvitia.Common.Utilities.ExtensionMethods;
using Autodesk.Extensions;
using callback.ShellBoost.Core;
using callback.ShellBoost.Core.Utilities;

namespace Melvitia.ShellBoost
{
    /// <summary>
    /// Represents a drag & drop operation that supports file paths
    /// </summary>
    public class ShellDataObjectDragDrop : IShellDataObject, IReadOnlyShellDataObject
    {
        private readonly DragDropTargetEventArgs _dragDropTargetArgs;

        /// <param name="dragDropTargetArgs">Drag & drop data holder</param>
        public ShellDataObjectDragDrop(DragDropTargetEventArgs dragDropTargetArgs)
        {
            Check.IsNotNull(dragDropTargetArgs, nameof(dragDropTargetArgs));

            _dragDropTargetArgs = dragDropTargetArgs;
        }

        /// <inheritdoc cref="IReadOnlyShellDataObject.Read" />
        public string? Read(string key)
        {
            // Unlike the clipboard class, a missing format here gives null through the
            // null-conditional access.
            var data = _dragDropTargetArgs.DataObject[key]?.Data;

            return data is null ? null : Encoding.Default.GetString(data);
        }

        /// <inheritdoc cref="IReadOnlyShellDataObject.GetFilePaths" />
        public IEnumerable<FileSystemPath> GetFilePaths()
        {
            var filePaths = GetFilePathsAsStrings();

            return ConvertStringPathsToShellCasingFileSystemPath(filePaths);
        }

        /// <returns>A collection of path to the files. This method can return null item when a file or folder does not exists.</returns>
        private IEnumerable<string> GetFilePathsAsStrings()
        {
            var dataObject = _dragDropTargetArgs.DataObject;
            var cf_hdrop = dataObject["CF_HDROP"]?.Data;

            // CF_HDROP takes priority over the Shell IDList Array; the paths it holds are not
            // checked for existence.
            if (cf_hdrop != null)
                return ShellDataObjectFormat.ParseCF_HDROPFormatData(cf_hdrop);

            // Only ID lists that resolve to existing files are kept, so folders and virtual items
            // are dropped.
            if (dataObject["Shell IDList Array"] != null)
                return GetFilePathsAsStringShellIdList(dataObject);

            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// https://github.com/ShellBoost/Core/wiki/Drag-And-Drop-Target#obtain-the-list-of-selected-items
        /// </summary>
        /// <param name="dataObject">Data holder</param>
        /// <returns>A collection of path to the files. This method can return null item when a file or folder does not exists.</returns>
        private static IEnumerable<string> GetFilePathsAsStringShellIdList(ShellDataObject dataObject)
        {
            return GetNonNullFilesThatExist(dataObject.ItemsIdLists.Select(idl => idl.GetFileSystemPath()));
        }

        /// <inheritdoc cref="IReadOnlyShellDataObject.GetFileDescriptors" />
        /// <remarks>If the number of FileDescriptors is the same as the number of FileContentPaths then they must
        /// be in the same order, so we will assume so and return the FileDescriptors zipped up with the FileSystemPaths.
        /// If they aren't equal, then we will not attempt to return any FileSystemPaths.</remarks>
        public IEnumerable<ShellDataObjectFileDescriptor> GetFileDescriptors()
        {
            var dataObject = _dragDropTargetArgs.DataObject;

            // Without FileGroupDescriptorW, the descriptors are ignored even if other formats are
            // present.
            if (dataObject["FileGroupDescriptorW"] == null)
                return Enumerable.Empty<ShellDataObjectFileDescriptor>();

            var fileDescriptors = dataObject.FileDescriptors;
            var count = fileDescriptors.Count;
            var fileContentsPaths = dataObject.FileContentsPaths;

            // On a count mismatch, each descriptor is paired with a null path; for example, 3
            // descriptors and 2 paths give 3 null paths.
            IEnumerable<FileSystemPath?>? fileSystemPaths = count != fileContentsPaths.Count
                ? Enumerable.Repeat((FileSystemPath?)null, count) 
                : ConvertStringPathsToShellCasingFileSystemPath(fileContentsPaths);

            return fileDescriptors
                    .Zip(fileSystemPaths, (d, path) => (d.cFileName, path))
                    .Select(p => new ShellDataObjectFileDescriptor(p.cFileName, p.path))
                    .ToArray();
        }

        /// <summary>
        /// Converts a collection of strings paths to shell style casing file system path
        /// </summary>
        /// <param name="paths">Collection of paths</param>
        /// <returns>A collection of shell compliant  casing file system paths</returns>
        private static IEnumerable<FileSystemPath> ConvertStringPathsToShellCasingFileSystemPath(IEnumerable<string> paths)
        {
            return paths.Select(ConvertStringPathToShellCasingFileSystemPath).ToArray();
        }

        /// <summary>
        /// Convert a string path to a Windows Shell casing style path.
        /// </summary>
        /// <param name="path">Path to convert.</param>
        /// <returns>Shell casing path to the item.</returns>
        private static FileSystemPath ConvertStringPathToShellCasingFileSystemPath(string path)
        {
            // The path is re-cased to match the shell's spelling, so later comparisons match the
            // casing shown in the file explorer.
            return new FileSystemPath(Paths.GetPathWithShellCasing(path));
        }

        private static IEnumerable<string> GetNonNullFilesThatExist(IEnumerable<string?> paths)
        {
            return paths.WhereNotNull().Where(p => IOUtilities.FileExists(p));
        }

        /// <inheritdoc cref="IShellDataObject.SetFilePaths" />
        public void SetFilePaths(IEnumerable<FileSystemPath> fileSystemPaths)
        {
            var paths = fileSystemPaths.Select(fsp => fsp.Value);

            // This writes CF_HDROP into the drag event's data and does not change the source
            // object.
            _dragDropTargetArgs.AddCF_HDROP(paths);
        }

        /// <inheritdoc cref="IShellDataObject.Write" />
        public void Write(string key, string data)
        {
            _dragDropTargetArgs.AddFormat(key, data, Encoding.Default);
        }
    }
}
