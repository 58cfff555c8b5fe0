using Melvitia.FileSystem.Common.Contracts;
using Xunit;

namespace Melvitia.FileSystem.Common.Contracts.Tests
{
    public class FileSystemIdTemporaryTests
    {
        [Fact]
        public void An_id_made_locally_is_temporary_until_it_holds_a_server_id()
        {
            Assert.True(FileSystemId.MakeTemporaryId().IsTemporaryId);
            Assert.False(new FileSystemId("urn:item:1", string.Empty).IsTemporaryId);
        }
    }
}
