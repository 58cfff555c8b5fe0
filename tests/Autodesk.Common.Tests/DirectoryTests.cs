using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Common.IO;
using Xunit;
using Directory = Autodesk.Common.IO.Directory;

namespace Autodesk.Common.Tests;

public class DirectoryTests
{
    [Theory]
    [InlineData(@"C:\Work", @"C:\Work\a\b.txt", @"a\b.txt")]
    [InlineData(@"C:\Work\", @"c:\work\A", "A")]
    [InlineData(@"C:\Work", @"C:\Work", "")]
    public void RelativePathIsTakenUnderTheRoot(string root, string full, string relative)
    {
        Assert.Equal(relative, Directory.RelativePathFromFullPath(root, full));
    }

    [Fact]
    public void PathOutsideTheRootHasNoRelativePath()
    {
        Assert.Null(Directory.TryGetRelativePathFromFullPath(@"C:\Work", @"C:\Workspace\a"));
        Assert.Throws<ArgumentException>(() => Directory.RelativePathFromFullPath(@"C:\Work", @"D:\a"));
        Assert.Throws<PathTooLongException>(() => Directory.RelativePathFromFullPath(@"C:\Work", @"C:\Work\abcdef", maxPathLength: 3));
    }

    [Fact]
    public void PathOutsideTheRootGoesThroughTheMappings()
    {
        var mappings = new[] { new Mapping<string, string>(@"D:\Refs", "Refs"), new Mapping<string, string>("*", "Related") };
        Assert.Equal(@"Refs\x\a.dwg", Directory.TryGetRelativePathFromFullPath(@"C:\Work", @"D:\Refs\x\a.dwg", mappings, RelativePath.Empty, out var mapped, int.MaxValue));
        Assert.True(mapped);
        Assert.Equal(@"Related\Other\b.dwg", Directory.TryGetRelativePathFromFullPath(@"C:\Work", @"E:\Other\b.dwg", mappings, 255));
        Assert.Equal(@"a.dwg", Directory.TryGetRelativePathFromFullPath(@"C:\Work", @"C:\Work\a.dwg", mappings, RelativePath.Empty, out mapped, 255));
        Assert.False(mapped);
    }

    [Fact]
    public void RelativePathIsMappedByItsFirstFolder()
    {
        var mappings = new List<Mapping<string, string>> { new(@"Docs", @"Team\Docs") };
        Assert.Equal(new RelativePath(@"Team\Docs\a.txt"), Directory.RelativePathFromRelativePath(new RelativePath(@"Docs\a.txt"), new RelativePath("Default"), mappings));
        Assert.Equal(new RelativePath(@"Default\Other\a.txt"), Directory.RelativePathFromRelativePath(new RelativePath(@"Other\a.txt"), new RelativePath("Default"), mappings));
    }

    [Theory]
    [InlineData(@"C:\a\b", @"C:\a", false, true)]
    [InlineData(@"C:\a", @"C:\a\", false, false)]
    [InlineData(@"C:\a", @"C:\a\", true, true)]
    [InlineData(@"C:\ab", @"C:\a", true, false)]
    public void DescendantIsUnderTheFolder(string path, string folder, bool orSame, bool expected)
    {
        Assert.Equal(expected, Directory.IsDescendentOf(path, folder, orSame));
    }

    [Theory]
    [InlineData(@"a\b.txt", true)]
    [InlineData("", true)]
    [InlineData(@"a\..\b", false)]
    [InlineData(@"C:\a", false)]
    [InlineData(@"a\b?", false)]
    [InlineData(null, false)]
    public void ValidRelativePaths(string? path, bool expected)
    {
        Assert.Equal(expected, Directory.IsValidRelativePath(path));
    }

    [Fact]
    public void DeletesATreeWithReadOnlyFilesKeepingWhatTheFilterKeeps()
    {
        var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        System.IO.Directory.CreateDirectory(Path.Combine(root, "sub"));
        var readOnly = Path.Combine(root, "sub", "ro.txt");
        var kept = Path.Combine(root, "keep.txt");
        System.IO.File.WriteAllText(readOnly, "x");
        System.IO.File.WriteAllText(kept, "x");
        new FileInfo(readOnly).IsReadOnly = true;
        var failed = new HashSet<string>();

        Directory.DeleteDirectoryWithReadOnlyFiles(root, true, false,
            (file, _, _) => file == kept ? Directory.DeleteFilterResult.DoNotDelete : Directory.DeleteFilterResult.DeleteFile,
            failedFilesAndFolders: failed);

        Assert.False(System.IO.Directory.Exists(Path.Combine(root, "sub")));
        Assert.True(System.IO.File.Exists(kept));
        Assert.Contains(kept, failed);
        System.IO.Directory.Delete(root, true);
    }
}
