using System;
using System.IO;
using System.Linq;
using Autodesk.Common.IO;
using Melvitia.Common.Utilities.IO;
using Xunit;
using Directory = System.IO.Directory;

namespace Melvitia.Common.Utilities.Tests;

public sealed class FileSystemItemTests : IDisposable
{
    private readonly string _root = Path.Combine(Path.GetTempPath(), "mcu-items-" + Guid.NewGuid().ToString("N"));

    public FileSystemItemTests() => Directory.CreateDirectory(_root);

    public void Dispose() => Directory.Delete(_root, recursive: true);

    [Fact]
    public void CreateItems_TellsFilesFromFolders_ByPathTypeOrByTheDisk()
    {
        string folder = Path.Combine(_root, "Parts");
        Directory.CreateDirectory(folder);
        var factory = new FileSystemItemFactory();

        var items = FileSystemItemUtilities.CreateItems(factory, new IFileSystemPath[]
        {
            new FileSystemPath(folder),
            new FileSystemPath(Path.Combine(_root, "assembly.iam")),
            new FolderPath(Path.Combine(_root, "not-yet-created")),
            new FilePath(Path.Combine(_root, "part.ipt")),
        }).ToList();

        Assert.Equal(new[] { false, true, false, true }, items.Select(i => i.IsFile));
        Assert.True(items[0].IsFolder());
        Assert.Equal(items.Select(i => i.Path.Value), items.AsFileSystemPaths().Select(p => p.Value));
    }

    [Fact]
    public void PathMethods_GiveParentNameAndExtension_AndNullForMissingParents()
    {
        var file = new FilePath(Path.Combine(_root, "Parts", "bolt.IPT"));

        Assert.Equal(Path.Combine(_root, "Parts"), PathMethods.GetDirectoryName(file)!.Value);
        Assert.Null(PathMethods.GetDirectoryName((IFileSystemPath?)null));
        Assert.Equal("Parts", PathMethods.GetDirectoryName(new RelativePath("Parts/bolt.ipt"))!.Value);
        Assert.Equal(string.Empty, PathMethods.GetDirectoryName(new RelativePath("bolt.ipt"))!.Value);
        Assert.Null(PathMethods.GetDirectoryName((RelativePath?)null));
        Assert.Equal("bolt.ipt", PathMethods.GetFileName(new RelativePath("Parts/bolt.ipt")).Value);
        Assert.Equal(".IPT", PathMethods.GetFileExtension(file));
    }
}
