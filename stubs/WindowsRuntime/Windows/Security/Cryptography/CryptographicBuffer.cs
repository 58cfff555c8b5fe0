// Stand-in for Windows.Security.Cryptography.CryptographicBuffer of the Windows Runtime.
using System;
using System.Text;
using Windows.Storage.Streams;

namespace Windows.Security.Cryptography;

public static class CryptographicBuffer
{
    public static IBuffer ConvertStringToBinary(string value, BinaryStringEncoding encoding)
    {
        Encoding enc = encoding switch
        {
            BinaryStringEncoding.Utf8 => new UTF8Encoding(false),
            BinaryStringEncoding.Utf16LE => new UnicodeEncoding(false, false),
            BinaryStringEncoding.Utf16BE => new UnicodeEncoding(true, false),
            _ => throw new ArgumentOutOfRangeException(nameof(encoding))
        };
        return new ByteBuffer(enc.GetBytes(value));
    }

    private sealed class ByteBuffer : IBuffer
    {
        private readonly byte[] _bytes;

        public ByteBuffer(byte[] bytes) => _bytes = bytes;

        public uint Length => (uint)_bytes.Length;

        public byte[] ToArray() => (byte[])_bytes.Clone();
    }
}
