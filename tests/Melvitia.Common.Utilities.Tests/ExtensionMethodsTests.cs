using System;
using System.Threading;
using System.Threading.Tasks;
using Melvitia.Common.Utilities.ExtensionMethods;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class ExtensionMethodsTests
{
    [Theory]
    [InlineData(@"C:\a\b.txt", @"\\?\C:\a\b.txt")]
    [InlineData(@"\\server\share\f", @"\\?\UNC\server\share\f")]
    [InlineData(@"relative\p", @"relative\p")]
    public void GetExtendedPath_AddsThePrefixThatFitsThePath(string path, string expected)
    {
        Assert.Equal(expected, path.GetExtendedPath());
        Assert.Equal(path, expected.GetNonExtendedPath());
        Assert.Equal(expected, expected.GetExtendedPath());
    }

    [Fact]
    public void HasTrailingWhitespace_LooksOnlyAtTheLastCharacter()
    {
        Assert.True("name ".HasTrailingWhitespace());
        Assert.False(" name".HasTrailingWhitespace());
    }

    [Fact]
    public void ToSha256_IsTheLowerCaseHexDigestOfTheUtf8Text()
    {
        Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", "abc".ToSha256());
    }

    [Fact]
    public void GetDuplicateStrings_ListsEachRepeatedTextOnce()
    {
        Assert.Equal(new[] { "a" }, new[] { "a", "A", "b", "a" }.GetDuplicateStrings(StringComparer.OrdinalIgnoreCase));
    }

    [Fact]
    public async Task IgnoreCancellationException_SwallowsOnlyCancellation()
    {
        await Task.FromCanceled(new CancellationToken(true)).IgnoreCancellationException();
        await Assert.ThrowsAsync<InvalidOperationException>(() => Task.FromException(new InvalidOperationException()).IgnoreCancellationException());
    }

    [Fact]
    public void FindExceptionOfTypeRecursive_SearchesInnerAndAggregatedExceptions()
    {
        var target = new TimeoutException();
        var outer = new InvalidOperationException("o", new AggregateException(new ArgumentException(), new Exception("w", target)));
        Assert.Same(target, outer.FindExceptionOfTypeRecursive<TimeoutException>());
    }

    [Fact]
    public void Yield_WrapsTheItemInAOneElementSequence()
    {
        Assert.Equal(new[] { "a" }, "a".Yield());
        Assert.Equal(new string?[] { null }, ((string?)null).Yield());
    }
}
