using System;
using System.IO;
using System.Linq;
using Melvitia.Common.Utilities.IO;
using Melvitia.Common.Utilities.Reset.Utils;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public sealed class FileSystemTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "mcu-tests-" + Guid.NewGuid().ToString("N"));

    public FileSystemTests() => Directory.CreateDirectory(_root);

    public void Dispose()
    {
        if (Directory.Exists(_root))
        {
            FolderOperations.DeleteFolder(_root);
        }
    }

    private string MakeTree()
    {
        var folder = Path.Combine(_root, "tree");
        Directory.CreateDirectory(Path.Combine(folder, "sub"));
        File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
        var readOnly = Path.Combine(folder, "sub", "b.txt");
        File.WriteAllText(readOnly, "b");
        File.SetAttributes(readOnly, FileAttributes.ReadOnly);
        return folder;
    }

    [Fact]
    public void DeleteDirectoryWithReadOnlyFiles_RemovesEverything()
    {
        var folder = MakeTree();
        Assert.Empty(new FileSystemUtils().DeleteDirectoryWithReadOnlyFiles(folder, null));
        Assert.False(Directory.Exists(folder));
    }

    [Fact]
    public void EmptyFolder_KeepsTheFolderItself()
    {
        var folder = MakeTree();
        Assert.Empty(FolderOperations.EmptyFolder(folder));
        Assert.True(Directory.Exists(folder));
        Assert.False(Directory.EnumerateFileSystemEntries(folder).Any());
    }

    [Fact]
    public void TryRenameAside_MovesTheFolderToATimeStampedName()
    {
        var folder = MakeTree();
        var aside = FolderOperations.TryRenameAside(folder, new DateTime(2024, 5, 6, 7, 8, 9, 10));
        Assert.Equal(folder + ".reset-20240506070809010", aside);
        Assert.True(File.Exists(Path.Combine(aside!, "a.txt")));
        Assert.Null(FolderOperations.TryRenameAside(folder, DateTime.Now));
    }

    [Fact]
    public void DirectoryExists_TellsFoldersFromFilesAndMissingPaths()
    {
        var utils = new FileSystemUtils();
        var file = Path.Combine(_root, "f.txt");
        File.WriteAllText(file, "x");
        Assert.True(utils.DirectoryExists(_root, out _));
        Assert.False(utils.DirectoryExists(file, out _));
        Assert.False(utils.DirectoryExists(Path.Combine(_root, "none"), out var error));
        Assert.Null(error);
    }
}
