/*
 * Copies or moves files and folders into a destination folder through the Windows shell's
 * IFileOperation COM object. Each source path is checked against the file system, wrapped as an
 * IShellItem along with the destination, and queued on a single operation object. All queued items
 * then run together in one PerformOperations call.
 */
#nullable enable
namespace Melvitia.VirtualFileSystem.Shell
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices.ComTypes;

    using Autodesk.Common.IO;
    using Autodesk.Common.Logging;
    using Autodesk.Extensions;

    using Melvitia.Common.Utilities;

    using Vanara.PInvoke;
    using static Vanara.PInvoke.Ole32;
    using static Vanara.PInvoke.Shell32;

    internal sealed class ShellFileOperations : IShellFileOperations
    {
        private readonly IFileSystem _fileSystem;
        private readonly ILogger _logger;

        public ShellFileOperations(IFileSystem fileSystem, ILogger logger)
        {
            Check.IsNotNull(fileSystem, nameof(fileSystem));
            Check.IsNotNull(logger, nameof(logger));

            _fileSystem = fileSystem;
            _logger = logger.CreateContextLogger(Tags.ShellNamespace);
        }

        public void TryMoveItems(IEnumerable<string> sourcePaths, string destinationFolderPath)
        {
            TryMoveOrCopyItems(sourcePaths, destinationFolderPath, true);
        }

        public void TryCopyItems(IEnumerable<string> sourcePaths, string destinationFolderPath)
        {
            TryMoveOrCopyItems(sourcePaths, destinationFolderPath, false);
        }

        /// <summary>
        /// The move flag selects MoveItem over CopyItem; both public methods share this one path.
        /// </summary>
        private void TryMoveOrCopyItems(IEnumerable<string> sourcePaths, string destinationFolderPath, bool move)
        {
            // create the file operations object
            var fileOperation = CreateFileOperation();
            if (fileOperation == null)
            {
                _logger.Log(LogType.Error, "ShellFileOperations failed; failed to create IFileOperation");
                return;
            }

            var hasOperations = false;

            // Null entries are skipped silently, and paths that exist neither as a directory nor
            // as a file are skipped with a log; either way the loop goes on to the next path.
            foreach (var sourcePath in sourcePaths)
            {
                if (sourcePath == null)
                {
                    continue;
                }

                var sourcePathIsDirectory = _fileSystem.DirectoryExists(sourcePath);
                var sourcePathIsFile = _fileSystem.FileExists(sourcePath);
                
                if (!sourcePathIsDirectory && !sourcePathIsFile)
                {
                    _logger.Log(LogType.Error, "ShellFileOperations failed; source path does not exist: {sourcePath}", sourcePath);
                    continue;
                }

                // If a source or the destination cannot be wrapped, the whole call ends, and items
                // queued earlier in the loop are never performed.
                var sourceFile = CreateShellItem(sourcePath);
                if (sourceFile == null)
                {
                    _logger.Log(LogType.Error, "ShellFileOperations failed; failed to create IShellItem for source path: {sourcePath}", sourcePath);
                    return;
                }

                // The destination item is created again for each source path.
                var destinationFolder = CreateShellItem(destinationFolderPath);
                if (destinationFolder == null)
                {
                    _logger.Log(LogType.Error, "HandleDragDrop failed; failed to create IShellItem for destination folder: {destinationFolderPath}", destinationFolderPath);
                    return;
                }

                if (move)
                {
                    // Passing the source's own file name keeps that name in the destination; e.g.
                    // dir\report.txt lands as report.txt in the target folder.
                    fileOperation.MoveItem(sourceFile, destinationFolder, Path.GetFileName(sourcePath), null!);
                }
                else
                {
                    fileOperation.CopyItem(sourceFile, destinationFolder, Path.GetFileName(sourcePath), null!);
                }
                
                hasOperations = true;
            }

            // only run the operation if there are items to copy, otherwise an exception will occur
            if (hasOperations)
            {
                fileOperation.PerformOperations();
            }
        }

        private static IFileOperation? CreateFileOperation()
        {
            // create the file operation object
            var CLSID_FileOperation = Guid.Parse("3ad05575-8857-4850-9277-11b85bdb8e09");
            // Allows in-process, handler, local and remote servers, so COM may activate the class
            // in any of them.
            var clsctx = CLSCTX.CLSCTX_INPROC_SERVER | CLSCTX.CLSCTX_INPROC_HANDLER | CLSCTX.CLSCTX_LOCAL_SERVER | CLSCTX.CLSCTX_REMOTE_SERVER;

            HRESULT result;
            object fileOperationObj;

            var iidFileOperation = typeof(IFileOperation).GUID;
            result = Ole32.CoCreateInstance(CLSID_FileOperation, null, clsctx, iidFileOperation, out fileOperationObj);

            // A failed HRESULT gives null, and so does an object that does not cast to
            // IFileOperation; the caller logs this and stops.
            if (!result.Succeeded)
            {
                return null;
            }

            // return the file operation object
            return fileOperationObj as IFileOperation;
        }

        private static IShellItem? CreateShellItem(string? path)
        {
            HRESULT result;
            object psiObj;

            var iidPsi = typeof(IShellItem).GUID;
            // Parses the path into an IShellItem; a path the shell cannot parse gives a failed
            // HRESULT and a null result.
            result = SHCreateItemFromParsingName(path, null, iidPsi, out psiObj);

            if (!result.Succeeded)
            {
                return null;
            }

            return psiObj as IShellItem;
        }
    }
}
