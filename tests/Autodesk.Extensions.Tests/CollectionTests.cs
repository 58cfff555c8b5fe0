using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Extensions;
using Autodesk.Extensions.Collections;
using Xunit;

namespace Autodesk.Extensions.Tests
{
    public class CollectionTests
    {
        [Fact]
        public void AddToValueCollection_GroupsValuesUnderTheirKey()
        {
            var groups = new Dictionary<string, List<int>>();
            groups.AddToValueCollection("a", 1);
            groups.AddToValueCollection("a", 2);
            groups.AddToValueCollection("b", 3);

            Assert.Equal(new[] { 1, 2 }, groups["a"]);
            Assert.Equal(new[] { 3 }, groups["b"]);
        }

        [Fact]
        public void Chunk_SplitsIntoFixedSizePieces()
        {
            int[][] chunks = Enumerable.Range(1, 5).Chunk(2).ToArray();

            Assert.Equal(new[] { 2, 2, 1 }, chunks.Select(c => c.Length));
            Assert.Throws<ArgumentOutOfRangeException>(() => new[] { 1 }.Chunk(0));
        }

        [Fact]
        public void KeyedCollection_BinarySearchGivesInsertionPointForMissingItems()
        {
            KeyedCollectionEx<string, string> items = new[] { "a", "c" }.ToKeyedCollection(x => x, StringComparer.Ordinal);

            int index = items.BinarySearch("b");
            Assert.Equal(~1, index);
            items.Insert(~index, "b");
            Assert.Equal(new[] { "a", "b", "c" }, items);
            Assert.True(items.Contains("b"));
        }

        [Fact]
        public void AnyDuplicates_ComparesKeys()
        {
            Assert.True(new[] { "A", "a" }.AnyDuplicates(x => x.ToLowerInvariant()));
            Assert.False(new[] { "A", "b" }.AnyDuplicates(x => x));
        }

        [Fact]
        public void TryChangeParent_ReportsOnlyRealChanges()
        {
            var parents = new Dictionary<int, int> { [1] = 10 };

            Assert.False(parents.TryChangeParent(1, out _, 10));
            Assert.True(parents.TryChangeParent(1, out int previous, 20));
            Assert.Equal(10, previous);
            Assert.Equal(20, parents[1]);
        }

        [Fact]
        public void ShortenString_KeepsStartAndEnd()
        {
            Assert.Equal("abc...xyz", "abcdefghijklmnopqrstuvwxyz".ShortenString(9, 3, "..."));
            Assert.Equal("short", "short".ShortenString(9, 3, "..."));
        }
    }
}
