using System;
using System.Linq;
using System.Text;
using callback.ShellBoost.Core.Utilities;
using Xunit;

namespace ShellBoost.Core.Tests
{
    public class Crc64IsoTests
    {
        [Fact]
        public void DataFollowedByItsCrc_LeavesNoRemainder()
        {
            var data = Encoding.ASCII.GetBytes("menu-bitmap-32x32");
            var crc = Crc64Iso.Compute(data);

            Assert.NotEqual(Crc64Iso.Compute(Encoding.ASCII.GetBytes("menu-bitmap-32x33")), crc);
            Assert.Equal(0UL, Crc64Iso.Compute(data.Concat(BitConverter.GetBytes(crc)).ToArray()));
        }
    }
}
