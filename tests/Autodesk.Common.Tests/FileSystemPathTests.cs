using System;
using System.Linq;
using Autodesk.Common.IO;
using Xunit;

namespace Autodesk.Common.Tests;

public class FileSystemPathTests
{
    [Theory]
    [InlineData(@"C:\Work\a.txt", @"c:\work\A.TXT")]
    [InlineData(@"C:\Work\Folder", @"C:\Work\Folder\")]
    [InlineData(@"C:\Work\Folder", @"C:/Work/Folder")]
    [InlineData(@"C:\Work\Folder", @"\\?\C:\Work\Folder")]
    public void EqualPathsNameTheSameLocation(string a, string b)
    {
        Assert.Equal(new FileSystemPath(a), new FileSystemPath(b));
        Assert.Equal(new FileSystemPath(a).GetHashCode(), new FileSystemPath(b).GetHashCode());
        Assert.True(new FilePath(a) == new FolderPath(b));
    }

    [Fact]
    public void EnvironmentVariablesAreExpandedAsIOSettingsSay()
    {
        Environment.SetEnvironmentVariable("FSP_TEST_HOME", "/home/u");
        IOSettings.ExpandEnvironmentVariablesInFileSystemPaths = IOSettings.DirectoryIsDescendentOfDefaultForExpandEnvironmentVariables = true;
        try
        {
            Assert.Equal("/home/u/DC", new FolderPath("%FSP_TEST_HOME%/DC").Value);
            Assert.True(Directory.IsDescendentOf("%FSP_TEST_HOME%/DC", "/home/u"));
        }
        finally
        {
            IOSettings.ExpandEnvironmentVariablesInFileSystemPaths = IOSettings.DirectoryIsDescendentOfDefaultForExpandEnvironmentVariables = false;
        }
        Assert.Equal("%FSP_TEST_HOME%/DC", new FolderPath("%FSP_TEST_HOME%/DC").Value);
    }

    [Fact]
    public void DifferentPathsAreNotEqual()
    {
        Assert.NotEqual(new FolderPath(@"C:\Work\a"), new FolderPath(@"C:\Work\ab"));
        Assert.True(new FolderPath(@"C:\a").CompareTo(new FolderPath(@"C:\B")) < 0);
    }

    [Theory]
    [InlineData(null)]
    [InlineData("  ")]
    [InlineData(@"C:\a|b")]
    public void InvalidTextIsRejected(string value)
    {
        Assert.ThrowsAny<ArgumentException>(() => new FilePath(value));
    }

    [Fact]
    public void ConvertsToAndFromText()
    {
        string text = new FolderPath(@"C:\Work");
        Assert.Equal(@"C:\Work", text);
        Assert.Equal(new FilePath(@"C:\x.txt"), (FilePath)@"C:\x.txt");
    }

    [Theory]
    [InlineData(@"C:\Work\Sub\a.txt", @"C:\Work\Sub")]
    [InlineData(@"C:\Work\", @"C:\")]
    [InlineData(@"\\server\share\a", @"\\server\share\")]
    [InlineData("/home/user/a.txt", "/home/user")]
    public void DirectoryNameIsTheParent(string path, string parent)
    {
        Assert.Equal(parent, new FileSystemPath(path).GetDirectoryName()!.Value);
    }

    [Fact]
    public void RootHasNoParent()
    {
        Assert.Null(new FolderPath(@"C:\").GetDirectoryName());
        Assert.Equal(@"C:\", new FolderPath(@"C:\a\b").GetPathRoot().Value);
    }

    [Theory]
    [InlineData(@"C:\a\b.TXT", ".TXT")]
    [InlineData(@"C:\a\b.tar.gz", ".gz")]
    [InlineData(@"C:\a.b\c", "")]
    [InlineData(@"C:\a\.gitignore", "")]
    public void ExtensionIsTakenFromTheName(string path, string extension)
    {
        Assert.Equal(extension, new FilePath(path).GetFileExtension());
    }

    [Fact]
    public void ExtendedPrefixIsAddedAndRemoved()
    {
        var path = new FolderPath(@"C:\Work");
        Assert.Equal(@"\\?\C:\Work", path.GetExtendedPath());
        Assert.True(path.GetExtendedFolderPath().IsExtendedPath());
        Assert.Equal(@"C:\Work", path.GetExtendedFileSystemPath().GetNonExtendedFileSystemPath().Value);
        Assert.Equal(@"\\?\UNC\server\share", new FolderPath(@"\\server\share").GetExtendedPath());
    }

    [Fact]
    public void IntermediateFoldersLieStrictlyBetween()
    {
        var folders = new FolderPath(@"C:\a").GetIntermediateFolderPaths(new FolderPath(@"C:\a\b\c\d"));
        Assert.Equal(new[] { @"C:\a\b", @"C:\a\b\c" }, folders.Select(f => f.Value));
        Assert.Throws<ArgumentException>(() => new FolderPath(@"C:\a").GetIntermediateFolderPaths(new FolderPath(@"C:\x\y")).ToList());
    }
}
