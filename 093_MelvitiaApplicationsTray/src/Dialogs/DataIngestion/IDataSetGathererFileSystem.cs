/*
 * Abstracts the file system calls that gathering needs, over plain string paths. The calls cover
 * existence checks, attributes, immediate files and subdirectories, and all descendant files and
 * directories. Because the calls sit behind an interface, an implementation other than the real
 * disk can be supplied.
 */
using System.Collections.Generic;
using System.IO;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal interface IDataSetGathererFileSystem
    {
        bool FileExists(string path);
        bool DirectoryExists(string path);
        IEnumerable<string> GetAllDescendantFilePaths(string path);
        IEnumerable<string> GetAllDescendantDirectories(string path);
        IEnumerable<string> GetDirectoryFiles(string directoryPath);
        IEnumerable<string> GetSubDirectories(string directoryPath);
        FileAttributes GetAttributes(string path);
    }
}
