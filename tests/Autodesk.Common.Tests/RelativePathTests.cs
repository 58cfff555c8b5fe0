using System;
using Autodesk.Common.IO;
using Xunit;

namespace Autodesk.Common.Tests;

public class RelativePathTests
{
    [Theory]
    [InlineData(@"a\B\c.txt", @"A\b\C.TXT")]
    [InlineData(@"a\b", @"a/b/")]
    [InlineData(@"\a\b", @"a\b")]
    public void EqualityIgnoresCaseAndSeparators(string a, string b)
    {
        Assert.Equal(new RelativePath(a), new RelativePath(b));
        Assert.Equal(new RelativePath(a).GetHashCode(), new FolderRelativePath(b).GetHashCode());
    }

    [Theory]
    [InlineData(@"C:\a")]
    [InlineData(@"\\server\share")]
    public void FullPathsAreRejected(string value)
    {
        Assert.Throws<ArgumentException>(() => new RelativePath(value));
    }

    [Fact]
    public void FileRelativePathCantBeTheRoot()
    {
        Assert.Throws<ArgumentException>(() => new FileRelativePath(""));
        Assert.Throws<ArgumentNullException>(() => new RelativePath(null!));
    }

    [Fact]
    public void ParentWalksUpToTheRoot()
    {
        var path = new FileRelativePath(@"a\b\c.txt");
        Assert.Equal(new RelativePath(@"a\b"), path.GetParentFolder());
        Assert.Equal(RelativePath.Empty, new RelativePath("a").GetParentFolder());
        Assert.Null(RelativePath.Empty.GetParentFolder());
        Assert.False(RelativePath.Empty.IsSet);
        Assert.Equal("c.txt", path.GetFileName());
    }

    [Theory]
    [InlineData(@"a\b\c", @"a\b", true)]
    [InlineData(@"a\b", @"a\b", false)]
    [InlineData(@"a\bc", @"a\b", false)]
    [InlineData(@"a", "", true)]
    [InlineData("", "", false)]
    public void DescendantsLieStrictlyUnder(string path, string ancestor, bool expected)
    {
        Assert.Equal(expected, new RelativePath(path).IsDescendentOf(new FolderRelativePath(ancestor)));
    }
}
