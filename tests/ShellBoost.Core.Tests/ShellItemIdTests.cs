using callback.ShellBoost.Core;
using Xunit;

namespace ShellBoost.Core.Tests
{
    public class ShellItemIdTests
    {
        [Fact]
        public void ItemName_RoundTripsThroughTheIdBytes()
        {
            var id = new StringKeyShellItemId("report.dwg");

            var read = KeyShellItemId.From(id.Data, false);

            var key = Assert.IsType<StringKeyShellItemId>(read);
            Assert.Equal("report.dwg", key.Value);
        }

        [Fact]
        public void IdList_RoundTripsThroughItsBytes()
        {
            var list = new ShellItemIdList(new StringKeyShellItemId("Projects"), new StringKeyShellItemId("plan.pdf"));

            var read = new ShellItemIdList(list.Data);

            Assert.Equal(2, read.IdCount);
            Assert.Equal("plan.pdf", Assert.IsType<StringKeyShellItemId>(KeyShellItemId.From(read[1].Data, false)).Value);
        }

        [Fact]
        public void ByteKey_KeepsItsValue()
        {
            var read = KeyShellItemId.From(new ByteKeyShellItemId(200).Data, false);

            Assert.Equal((byte)200, Assert.IsType<ByteKeyShellItemId>(read).Value);
        }

        [Fact]
        public void UInt64Key_MadeFromItsValue_GivesItBack()
        {
            Assert.Equal(5UL, new UInt64KeyShellItemId(5).Value);
        }

        [Fact]
        public void NotAKeyId_GivesNullWithoutThrowing()
        {
            Assert.Null(KeyShellItemId.From(new byte[] { 6, 0, 1, 2, 3, 4 }, false));
        }
    }
}
