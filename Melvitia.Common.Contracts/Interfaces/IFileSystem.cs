using System.Collections.Generic;
using System.IO;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The local file system, by path, so that callers can be tested without a disk.</summary>
public interface IFileSystem
{
    bool FileExists(string path);

    bool DirectoryExists(string path);

    IFileInfo CreateFileInfo(string path);

    IDirectoryInfo CreateDirectoryInfo(string path);

    void CreateDirectory(string path);

    void FileDelete(string path);

    /// <summary>Deletes a file if it exists, to the recycle bin when asked.</summary>
    void FileSafeDelete(string path, bool sendToRecycleBin);

    void FileMove(string sourcePath, string destinationPath);

    void CopyFile(string sourcePath, string destinationPath, bool overWrite = false);

    /// <summary>Copies a file that another process may hold open for writing.</summary>
    void CopyFileWithReadLock(string sourcePath, string destinationPath);

    void DirectoryDelete(string path, bool recursive);

    void DirectoryMove(string sourcePath, string destinationPath);

    Stream FileOpenRead(string path);

    void FileWriteAllText(string path, string contents);

    void FileWriteAllLines(string path, IEnumerable<string> lines);

    FileAttributes GetAttributes(string path);

    void SetAttributes(string path, FileAttributes attributes);

    long GetFileSize(string path);

    string GetDirectoryName(string path);

    string GetParentDirectoryFullName(string path);

    string PathCombine(string path1, string path2);

    bool IsSubstpath(string path);

    bool IsReparsePoint(string path);

    DriveInfo[] GetDrives();

    IEnumerable<string> GetDirectoryFiles(string path);

    IEnumerable<string> GetDirectoryFiles(string path, string searchPattern, SearchOption searchOption);

    IEnumerable<string> GetSubDirectories(string path);

    IEnumerable<string> GetDirectories(string path, string searchPattern, SearchOption searchOption);

    string[] DirectoryGetDirectories(string path);

    string[] DirectoryGetFileSystemEntries(string path);

    IEnumerable<string> GetSubDirectoriesAndFiles(string path, int maxDepth);

    string[] GetAllPaths(string path, string searchPattern, SearchOption searchOption);

    IEnumerable<string> GetAllDescendantFilePaths(string path);

    IEnumerable<string> GetAllDescendantDirectories(string path);

    IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption);

    IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption);
}
