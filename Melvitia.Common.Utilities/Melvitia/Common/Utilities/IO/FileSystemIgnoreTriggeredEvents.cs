using System;
using System.Collections.Generic;
using System.IO;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.IO;

/// <summary>
/// The file system for the product's own changes: every change first registers skip events with the
/// workspace activity ignore cache, so the file events it causes are not taken for the user's; a
/// change that fails takes its skips back. Reads pass straight through.
/// </summary>
public sealed class FileSystemIgnoreTriggeredEvents : IFileSystemIgnoreTriggeredEvents
{
    private readonly IFileSystem _fileSystem;
    private readonly IWorkspaceActivityIgnoreCache _ignoreCache;

    public FileSystemIgnoreTriggeredEvents(IFileSystem fileSystem, IWorkspaceActivityIgnoreCache ignoreCache)
    {
        _fileSystem = fileSystem ?? throw new ArgumentNullException(nameof(fileSystem));
        _ignoreCache = ignoreCache ?? throw new ArgumentNullException(nameof(ignoreCache));
    }

    public bool FileExists(string path) => _fileSystem.FileExists(path);

    public bool DirectoryExists(string path) => _fileSystem.DirectoryExists(path);

    public IFileInfo CreateFileInfo(string path) => _fileSystem.CreateFileInfo(path);

    public IDirectoryInfo CreateDirectoryInfo(string path) => _fileSystem.CreateDirectoryInfo(path);

    public void CreateDirectory(string path) => Skipping(() => _fileSystem.CreateDirectory(path), Skip(path, WorkspaceActivityEventType.Created));

    public void FileDelete(string path) => Skipping(() => _fileSystem.FileDelete(path), Skip(path, WorkspaceActivityEventType.Deleted));

    public void FileSafeDelete(string path, bool sendToRecycleBin) => Skipping(() => _fileSystem.FileSafeDelete(path, sendToRecycleBin), Skip(path, WorkspaceActivityEventType.Deleted));

    public void FileMove(string sourcePath, string destinationPath) => Skipping(() => _fileSystem.FileMove(sourcePath, destinationPath), MoveSkips(sourcePath, destinationPath));

    public void CopyFile(string sourcePath, string destinationPath, bool overWrite = false) => Skipping(() => _fileSystem.CopyFile(sourcePath, destinationPath, overWrite), Skip(destinationPath, WorkspaceActivityEventType.Created));

    public void CopyFileWithReadLock(string sourcePath, string destinationPath) => Skipping(() => _fileSystem.CopyFileWithReadLock(sourcePath, destinationPath), Skip(destinationPath, WorkspaceActivityEventType.Created));

    public void DirectoryDelete(string path, bool recursive) => Skipping(() => _fileSystem.DirectoryDelete(path, recursive), Skip(path, WorkspaceActivityEventType.Deleted));

    public void DirectoryMove(string sourcePath, string destinationPath) => Skipping(() => _fileSystem.DirectoryMove(sourcePath, destinationPath), MoveSkips(sourcePath, destinationPath));

    public Stream FileOpenRead(string path) => _fileSystem.FileOpenRead(path);

    public void FileWriteAllText(string path, string contents) => Skipping(() => _fileSystem.FileWriteAllText(path, contents), Skip(path, WorkspaceActivityEventType.DataModified));

    public void FileWriteAllLines(string path, IEnumerable<string> lines) => Skipping(() => _fileSystem.FileWriteAllLines(path, lines), Skip(path, WorkspaceActivityEventType.DataModified));

    public FileAttributes GetAttributes(string path) => _fileSystem.GetAttributes(path);

    public void SetAttributes(string path, FileAttributes attributes) => Skipping(() => _fileSystem.SetAttributes(path, attributes), Skip(path, WorkspaceActivityEventType.Modified));

    public long GetFileSize(string path) => _fileSystem.GetFileSize(path);

    public string GetDirectoryName(string path) => _fileSystem.GetDirectoryName(path);

    public string GetParentDirectoryFullName(string path) => _fileSystem.GetParentDirectoryFullName(path);

    public string PathCombine(string path1, string path2) => _fileSystem.PathCombine(path1, path2);

    public bool IsSubstpath(string path) => _fileSystem.IsSubstpath(path);

    public bool IsReparsePoint(string path) => _fileSystem.IsReparsePoint(path);

    public DriveInfo[] GetDrives() => _fileSystem.GetDrives();

    public IEnumerable<string> GetDirectoryFiles(string path) => _fileSystem.GetDirectoryFiles(path);

    public IEnumerable<string> GetDirectoryFiles(string path, string searchPattern, SearchOption searchOption) => _fileSystem.GetDirectoryFiles(path, searchPattern, searchOption);

    public IEnumerable<string> GetSubDirectories(string path) => _fileSystem.GetSubDirectories(path);

    public IEnumerable<string> GetDirectories(string path, string searchPattern, SearchOption searchOption) => _fileSystem.GetDirectories(path, searchPattern, searchOption);

    public string[] DirectoryGetDirectories(string path) => _fileSystem.DirectoryGetDirectories(path);

    public string[] DirectoryGetFileSystemEntries(string path) => _fileSystem.DirectoryGetFileSystemEntries(path);

    public IEnumerable<string> GetSubDirectoriesAndFiles(string path, int maxDepth) => _fileSystem.GetSubDirectoriesAndFiles(path, maxDepth);

    public string[] GetAllPaths(string path, string searchPattern, SearchOption searchOption) => _fileSystem.GetAllPaths(path, searchPattern, searchOption);

    public IEnumerable<string> GetAllDescendantFilePaths(string path) => _fileSystem.GetAllDescendantFilePaths(path);

    public IEnumerable<string> GetAllDescendantDirectories(string path) => _fileSystem.GetAllDescendantDirectories(path);

    public IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption) => _fileSystem.EnumerateFiles(path, searchPattern, searchOption);

    public IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption) => _fileSystem.EnumerateFileSystemEntries(path, searchPattern, searchOption);

    /// <summary>
    /// Deletes the folder (its contents only when not recursive: files directly in it), read-only
    /// items included; items shouldSkip names stay, each deleted item is reported, and items that
    /// fail to go are collected in failedItems. With includeLongPath the paths carry the \\?\ prefix on Windows.
    /// </summary>
    public void DeleteDirectoryWithReadOnlyFiles(string path, bool recursive, bool includeLongPath, Func<string, bool>? shouldSkip, Action<string>? deleted, ISet<string>? failedItems)
    {
        var root = includeLongPath && Environment.OSVersion.Platform == PlatformID.Win32NT && !path.StartsWith(@"\\?\", StringComparison.Ordinal)
            ? @"\\?\" + Path.GetFullPath(path)
            : path;
        if (!Directory.Exists(root))
        {
            return;
        }

        if (!DeleteTree(root, recursive, shouldSkip, deleted, failedItems))
        {
            return;
        }

        if (recursive)
        {
            DeleteItem(root, true, deleted, failedItems);
        }
    }

    public void KernelMoveFile(string sourcePath, string destinationPath) => Skipping(() => File.Move(sourcePath, destinationPath), MoveSkips(sourcePath, destinationPath));

    // True when nothing under the folder stayed.
    private bool DeleteTree(string folder, bool recursive, Func<string, bool>? shouldSkip, Action<string>? deleted, ISet<string>? failedItems)
    {
        var empty = true;
        foreach (var file in Directory.GetFiles(folder))
        {
            empty &= shouldSkip?.Invoke(file) != true && DeleteItem(file, false, deleted, failedItems);
        }

        if (!recursive)
        {
            return empty;
        }

        foreach (var subFolder in Directory.GetDirectories(folder))
        {
            empty &= shouldSkip?.Invoke(subFolder) != true
                && DeleteTree(subFolder, true, shouldSkip, deleted, failedItems)
                && DeleteItem(subFolder, true, deleted, failedItems);
        }

        return empty;
    }

    private bool DeleteItem(string path, bool isFolder, Action<string>? deleted, ISet<string>? failedItems)
    {
        var skip = Skip(path, WorkspaceActivityEventType.Deleted);
        _ignoreCache.SkipNextEvent(skip[0]);
        try
        {
            if (isFolder)
            {
                var folder = new DirectoryInfo(path);
                folder.Attributes &= ~FileAttributes.ReadOnly;
                folder.Delete();
            }
            else
            {
                File.SetAttributes(path, FileAttributes.Normal);
                File.Delete(path);
            }
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            _ignoreCache.RemoveSkipNextEvent(skip[0]);
            failedItems?.Add(path);
            return false;
        }

        deleted?.Invoke(path);
        return true;
    }

    private static WorkspaceActivitySkipEvent[] Skip(string path, WorkspaceActivityEventType eventType)
        => new[] { new WorkspaceActivitySkipEvent(new Autodesk.Common.IO.FileSystemPath(path), eventType) };

    private static WorkspaceActivitySkipEvent[] MoveSkips(string sourcePath, string destinationPath)
        => new[]
        {
            new WorkspaceActivitySkipEvent(new Autodesk.Common.IO.FileSystemPath(sourcePath), WorkspaceActivityEventType.Deleted),
            new WorkspaceActivitySkipEvent(new Autodesk.Common.IO.FileSystemPath(destinationPath), WorkspaceActivityEventType.Created),
        };

    // The skips are registered before the change, because its events may arrive before it returns.
    private void Skipping(Action change, WorkspaceActivitySkipEvent[] skips)
    {
        foreach (var skip in skips)
        {
            _ignoreCache.SkipNextEvent(skip);
        }

        try
        {
            change();
        }
        catch
        {
            foreach (var skip in skips)
            {
                _ignoreCache.RemoveSkipNextEvent(skip);
            }

            throw;
        }
    }
}
