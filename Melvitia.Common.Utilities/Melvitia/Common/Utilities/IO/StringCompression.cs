using System;
using System.IO;
using System.IO.Compression;

namespace Melvitia.Common.Utilities.IO;

/// <summary>
/// Compresses a string with Deflate into a text form and back; the caller chooses how the string
/// becomes bytes and how the compressed bytes become text.
/// </summary>
public static class StringCompression
{
    public static string Deflate(string text, Func<string, byte[]> getBytes, Func<byte[], string> toText, CompressionLevel compressionLevel)
    {
        var bytes = getBytes(text);
        using var compressed = new MemoryStream();
        using (var deflate = new DeflateStream(compressed, compressionLevel, leaveOpen: true))
        {
            deflate.Write(bytes, 0, bytes.Length);
        }

        return toText(compressed.ToArray());
    }

    public static string DeflateDecompress(string text, Func<string, byte[]> fromText, Func<byte[], string> getString)
    {
        using var compressed = new MemoryStream(fromText(text));
        using var deflate = new DeflateStream(compressed, CompressionMode.Decompress);
        using var decompressed = new MemoryStream();
        deflate.CopyTo(decompressed);
        return getString(decompressed.ToArray());
    }
}
