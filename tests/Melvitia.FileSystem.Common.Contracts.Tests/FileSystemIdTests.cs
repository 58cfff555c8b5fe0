using System;
using Melvitia.FileSystem.Common.Contracts;
using Xunit;

namespace Melvitia.FileSystem.Common.Contracts.Tests
{
    public class FileSystemIdTests
    {
        [Fact]
        public void Serialize_then_Deserialize_gives_back_id_and_metadata()
        {
            var id = new FileSystemId(new SyncObjectId("urn:item:1"), "{\"hub\":\"b.1\"}");

            var copy = FileSystemId.Deserialize(id.Serialize());

            Assert.Equal("urn:item:1", copy.UniqueId.Value);
            Assert.Equal("{\"hub\":\"b.1\"}", copy.MetaData);
        }

        [Fact]
        public void Temporary_ids_are_recognised_and_server_ids_are_not()
        {
            var temporary = FileSystemId.MakeTemporaryId();

            Assert.True(FileSystemId.IsTemporaryUniqueId(temporary.UniqueId));
            Assert.NotEqual(temporary.UniqueId, FileSystemId.MakeTemporaryUniqueId());
            Assert.False(FileSystemId.IsTemporaryUniqueId(new SyncObjectId("urn:item:1")));
        }

        [Fact]
        public void Ids_are_equal_by_unique_id_whatever_the_metadata()
        {
            var a = new FileSystemId("urn:item:1", "a");
            var b = new FileSystemId("urn:item:1", "b");

            Assert.Equal(a, b);
            Assert.Equal(a.GetHashCode(), b.GetHashCode());
            Assert.NotEqual(a, new FileSystemId("urn:item:2", "a"));
        }

        [Fact]
        public void ThrowIfInvalidMetaData_refuses_an_id_without_metadata()
        {
            var withMetaData = new FileSystemId("urn:item:1", "m");

            Assert.Same(withMetaData, withMetaData.ThrowIfInvalidMetaData("a.txt"));
            Assert.Throws<ArgumentException>(() => new FileSystemId("urn:item:1", " ").ThrowIfInvalidMetaData("a.txt"));
        }
    }
}
