using System;
using System.IO.Compression;
using System.Text;
using Melvitia.Common.Utilities.IO;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class StringCompressionTests
{
    [Fact]
    public void DeflateThenDecompress_GivesTheTextBack()
    {
        var text = "{\"DriveId\":\"7a1\",\"ItemId\":\"" + new string('x', 500) + "\"}";

        var packed = StringCompression.Deflate(text, Encoding.UTF8.GetBytes, Convert.ToBase64String, CompressionLevel.Fastest);

        Assert.True(packed.Length < text.Length);
        Assert.Equal(text, StringCompression.DeflateDecompress(packed, Convert.FromBase64String, Encoding.UTF8.GetString));
    }

    [Fact]
    public void Deflate_UsesTheCallersTextForm()
    {
        Func<byte[], string> toHex = bytes => BitConverter.ToString(bytes).Replace("-", string.Empty);
        Func<string, byte[]> fromHex = hex =>
        {
            var bytes = new byte[hex.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        };

        var packed = StringCompression.Deflate("1|GUID|PATH", Encoding.UTF8.GetBytes, toHex, CompressionLevel.Optimal);

        Assert.Matches("^[0-9A-F]+$", packed);
        Assert.Equal("1|GUID|PATH", StringCompression.DeflateDecompress(packed, fromHex, Encoding.UTF8.GetString));
    }
}
