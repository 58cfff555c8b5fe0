/*
 * Narrows the general file system service to the few queries the data set gatherer and folder
 * expander need, forwarding each call unchanged. The only logic added is the fixed search patterns
 * and the recursive search option used by the two descendant listings. Holding the wider service
 * behind this interface lets the gatherer be given another implementation without touching its
 * code.
 */
using System.Collections.Generic;
using System.IO;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal class DataSetGathererFileSystem : IDataSetGathererFileSystem
    {
        private readonly IFileSystem _fileSystem;

        public DataSetGathererFileSystem(IFileSystem fileSystem)
        {
            // Rejects a null service at construction, so the methods below can assume the service
            // is present.
            Check.IsNotNull(fileSystem, nameof(fileSystem));

            _fileSystem = fileSystem;
        }

        public bool FileExists(string path)
        {
            return _fileSystem.FileExists(path);
        }

        public bool DirectoryExists(string path)
        {
            return _fileSystem.DirectoryExists(path);
        }

        public IEnumerable<string> GetAllDescendantFilePaths(string path)
        {
            // The "*.*" pattern with AllDirectories lists files in the folder and in every
            // subfolder below it, not just the top level.
            return _fileSystem.EnumerateFiles(path, "*.*", SearchOption.AllDirectories);
        }

        public FileAttributes GetAttributes(string path)
        {
            return _fileSystem.GetAttributes(path);
        }

        public IEnumerable<string> GetDirectoryFiles(string directorypath)
        {
            return _fileSystem.GetDirectoryFiles(directorypath);
        }

        public IEnumerable<string> GetSubDirectories(string directorypath)
        {
            return _fileSystem.GetSubDirectories(directorypath);
        }

        public IEnumerable<string> GetAllDescendantDirectories(string path)
        {
            // Lists every subfolder at any depth, in contrast to GetSubDirectories, which forwards
            // the single-folder query.
            return _fileSystem.GetDirectories(path, "*", SearchOption.AllDirectories);
        }
    }
}
