/*
 * Hashes downloaded data as it is written: callers write to Destination, a CryptoStream that feeds
 * each block to SHA1 and passes it on to the wrapped stream, and ValidateHash finishes the hash
 * and returns it as lowercase hex. Disposing it does not close the wrapped stream.
 */
using Autodesk.FileTransfer.Client.Contracts;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Autodesk.FileTransfer.Client
{
    internal sealed class DownloadStreamHasher : IDownloadStreamHasher
    {
        public Stream Destination => _sha1Stream;

        private readonly SHA1 _sha1;

        private readonly CryptoStream _sha1Stream;

        public DownloadStreamHasher(Stream destination)
        {
            _sha1 = SHA1.Create();
            _sha1Stream = new CryptoStreamLeaveOpen(destination, _sha1, CryptoStreamMode.Write);
        }

        private static string ToHexString(byte[] bytes)
        {
            const string hexAlphabet = "0123456789abcdef";

            var builder = new StringBuilder(bytes.Length * 2);
            foreach (var hexByte in bytes)
            {
                // The high four bits pick the first character and the low four the second, so 0xA3
                // becomes "a3" and a 20-byte SHA1 becomes 40 characters.
                builder.Append(hexAlphabet[hexByte >> 4]);
                builder.Append(hexAlphabet[hexByte & 0xF]);
            }
            return builder.ToString();
        }

        public string ValidateHash()
        {
            // Must follow all writes, since it completes the transform and Hash is set only after
            // the final block.
            _sha1Stream.FlushFinalBlock();
            return ToHexString(_sha1.Hash!);
        }

        public void Dispose()
        {
            _sha1Stream.Dispose();
            _sha1.Dispose();
        }

        private sealed class CryptoStreamLeaveOpen : CryptoStream
        {
            public CryptoStreamLeaveOpen(Stream stream, ICryptoTransform transform, CryptoStreamMode mode) : base(stream, transform, mode)
            {
            }

            protected override void Dispose(bool disposing)
            {
                if (!HasFlushedFinalBlock)
                {
                    FlushFinalBlock();
                }
                // Passing false keeps the base class from closing the wrapped destination stream.
                base.Dispose(false);
            }
        }
    }
}
