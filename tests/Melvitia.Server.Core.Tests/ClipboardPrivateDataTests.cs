using System;
using System.Collections.Generic;
using Melvitia.Server.Core.Service;
using Xunit;

namespace Melvitia.Server.Core.Tests
{
    public class ClipboardPrivateDataTests
    {
        [Fact]
        public void SerializedSelectionReadsBackWithItsFiles()
        {
            var data = new ClipboardPrivateData
            {
                DataSourceId = Guid.NewGuid(),
                Files = new List<ClipboardPrivateDataFile>
                {
                    new ClipboardPrivateDataFile { RelativePath = @"Project\Part.ipt", IsDownloadable = false, CanMove = false },
                    new ClipboardPrivateDataFile { RelativePath = @"Project\Drawings", IsContainer = true },
                },
            };

            var copy = ClipboardPrivateData.Deserialize(data.Serialize());

            Assert.Equal(data.DataSourceId, copy.DataSourceId);
            Assert.Equal(2, copy.Files.Count);
            Assert.Equal(@"Project\Part.ipt", copy.Files[0].RelativePath);
            Assert.False(copy.Files[0].IsDownloadable);
            Assert.False(copy.Files[0].CanMove);
            Assert.True(copy.Files[1].IsContainer);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("<not clipboard data")]
        public void AnythingButClipboardXmlReadsAsNull(string xml)
        {
            Assert.Null(ClipboardPrivateData.Deserialize(xml));
        }
    }
}
