using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Utilities.IO;

/// <summary>The local file system (System.IO behind the product's interface).</summary>
public sealed class FileSystem : IFileSystem
{
    public bool FileExists(string path) => System.IO.File.Exists(path);

    public bool DirectoryExists(string path) => System.IO.Directory.Exists(path);

    public IFileInfo CreateFileInfo(string path) => new FileInfoWrapper(new FileInfo(path));

    public IDirectoryInfo CreateDirectoryInfo(string path) => new DirectoryInfoWrapper(new DirectoryInfo(path));

    public void CreateDirectory(string path) => System.IO.Directory.CreateDirectory(path);

    public void FileDelete(string path) => System.IO.File.Delete(path);

    /// <summary>Deletes the file if it is there, read-only or not; to the recycle bin when asked and the system has one.</summary>
    public void FileSafeDelete(string path, bool sendToRecycleBin)
    {
        if (!System.IO.File.Exists(path))
        {
            return;
        }

        System.IO.File.SetAttributes(path, System.IO.File.GetAttributes(path) & ~FileAttributes.ReadOnly);
        if (sendToRecycleBin && IsWindows)
        {
            Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(path, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
        }
        else
        {
            System.IO.File.Delete(path);
        }
    }

    public void FileMove(string sourcePath, string destinationPath) => System.IO.File.Move(sourcePath, destinationPath);

    public void CopyFile(string sourcePath, string destinationPath, bool overWrite = false) => System.IO.File.Copy(sourcePath, destinationPath, overWrite);

    /// <summary>Copies while holding the source open so that nobody can write to it meanwhile.</summary>
    public void CopyFileWithReadLock(string sourcePath, string destinationPath)
    {
        using var source = new FileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.Read);
        using var destination = new FileStream(destinationPath, FileMode.Create, FileAccess.Write, FileShare.None);
        source.CopyTo(destination);
    }

    public void DirectoryDelete(string path, bool recursive) => System.IO.Directory.Delete(path, recursive);

    public void DirectoryMove(string sourcePath, string destinationPath) => System.IO.Directory.Move(sourcePath, destinationPath);

    public Stream FileOpenRead(string path) => System.IO.File.OpenRead(path);

    public void FileWriteAllText(string path, string contents) => System.IO.File.WriteAllText(path, contents);

    public void FileWriteAllLines(string path, IEnumerable<string> lines) => System.IO.File.WriteAllLines(path, lines);

    public FileAttributes GetAttributes(string path) => System.IO.File.GetAttributes(path);

    public void SetAttributes(string path, FileAttributes attributes) => System.IO.File.SetAttributes(path, attributes);

    public long GetFileSize(string path) => new FileInfo(path).Length;

    public string GetDirectoryName(string path) => Path.GetDirectoryName(path)!;

    public string GetParentDirectoryFullName(string path)
        => System.IO.Directory.GetParent(path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar))?.FullName!;

    public string PathCombine(string path1, string path2) => Path.Combine(path1, path2);

    /// <summary>True when the path's drive is a SUBST of a folder (Windows only).</summary>
    public bool IsSubstpath(string path)
    {
        if (!IsWindows || path.Length < 2 || path[1] != ':')
        {
            return false;
        }

        var target = new StringBuilder(1024);
        return QueryDosDevice(path.Substring(0, 2), target, target.Capacity) != 0
            && target.ToString().StartsWith(@"\??\", StringComparison.Ordinal);
    }

    public bool IsReparsePoint(string path)
        => (System.IO.File.Exists(path) || System.IO.Directory.Exists(path))
           && (System.IO.File.GetAttributes(path) & FileAttributes.ReparsePoint) != 0;

    public DriveInfo[] GetDrives() => DriveInfo.GetDrives();

    public IEnumerable<string> GetDirectoryFiles(string path) => System.IO.Directory.GetFiles(path);

    public IEnumerable<string> GetDirectoryFiles(string path, string searchPattern, SearchOption searchOption)
        => System.IO.Directory.GetFiles(path, searchPattern, searchOption);

    public IEnumerable<string> GetSubDirectories(string path) => System.IO.Directory.GetDirectories(path);

    public IEnumerable<string> GetDirectories(string path, string searchPattern, SearchOption searchOption)
        => System.IO.Directory.GetDirectories(path, searchPattern, searchOption);

    public string[] DirectoryGetDirectories(string path) => System.IO.Directory.GetDirectories(path);

    public string[] DirectoryGetFileSystemEntries(string path) => System.IO.Directory.GetFileSystemEntries(path);

    /// <summary>The files and folders at most maxDepth levels below the path (1: its own entries).</summary>
    public IEnumerable<string> GetSubDirectoriesAndFiles(string path, int maxDepth)
    {
        if (maxDepth < 1)
        {
            yield break;
        }

        foreach (var entry in System.IO.Directory.EnumerateFileSystemEntries(path))
        {
            yield return entry;
            if (System.IO.Directory.Exists(entry))
            {
                foreach (var below in GetSubDirectoriesAndFiles(entry, maxDepth - 1))
                {
                    yield return below;
                }
            }
        }
    }

    public string[] GetAllPaths(string path, string searchPattern, SearchOption searchOption)
        => System.IO.Directory.GetFileSystemEntries(path, searchPattern, searchOption);

    public IEnumerable<string> GetAllDescendantFilePaths(string path)
        => System.IO.Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories);

    public IEnumerable<string> GetAllDescendantDirectories(string path)
        => System.IO.Directory.EnumerateDirectories(path, "*", SearchOption.AllDirectories);

    public IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption searchOption)
        => System.IO.Directory.EnumerateFiles(path, searchPattern, searchOption);

    public IEnumerable<string> EnumerateFileSystemEntries(string path, string searchPattern, SearchOption searchOption)
        => System.IO.Directory.EnumerateFileSystemEntries(path, searchPattern, searchOption);

    private static bool IsWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern uint QueryDosDevice(string deviceName, StringBuilder targetPath, int max);
}
