/*
 * Stream wrapper that passes reads, seeks and length changes straight to an inner stream. It
 * counts the bytes written through it and reports the running total to a callback after each
 * Write.
 */
using System;
using System.IO;

namespace Melvitia.VirtualFileSystem.CloudFileApi
{
    internal class ProgressStream : Stream
    {
        private readonly Stream _stream;
        private readonly Action<long> _reportProgress;
        private long _totalBytesWritten;

        public ProgressStream(Stream stream, Action<long> progress)
        {
            _stream = stream;
            _totalBytesWritten = 0;
            _reportProgress = progress;
        }

        /// <summary>
        /// Counts bytes handed to Write, not the stream position, so seeking back and rewriting
        /// adds to the total again.
        /// </summary>
        public long TotalBytesWritten => _totalBytesWritten;

        public override void Flush()
        {
            try
            {
                _stream.Flush();
            }
            catch (NotImplementedException)
            {
                // we flush the entire package at the end, ignore watever IO pipelines needs it for
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _stream.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // Reads are not counted.
            return _stream.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Zero-length writes skip the inner stream but still report, repeating the current
            // total.
            if (count > 0)
            {
                _totalBytesWritten += count;
                _stream.Write(buffer, offset, count);
            }

            // Reports the cumulative total, not the chunk size: writes of 4096 and then 100 bytes
            // report 4096 and then 4196.
            _reportProgress(_totalBytesWritten);
        }

        public override bool CanRead => _stream.CanRead;
        public override bool CanSeek => _stream.CanSeek;
        public override bool CanWrite => _stream.CanWrite;
        public override long Length => _stream.Length;

        public override long Position
        {
            get => _stream.Position;
            set => _stream.Position = value;
        }
    }
}
