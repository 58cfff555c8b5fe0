using System;

namespace nsoftware.core
{
    /// <summary>
    /// Reads a byte array range (java.io.ByteArrayInputStream).
    /// </summary>
    internal class ByteArrayInputStream : CoreStream
    {
        private readonly byte[] _buffer;
        private readonly int _end;
        private int _position;

        public ByteArrayInputStream(byte[] buffer)
            : this(buffer, 0, buffer.Length)
        {
        }

        public ByteArrayInputStream(byte[] buffer, int offset, int length)
        {
            _buffer = buffer ?? throw new ArgumentNullException(nameof(buffer));
            _position = offset;
            _end = Math.Min(offset + length, buffer.Length);
        }

        public override int Read() => _position < _end ? _buffer[_position++] : -1;

        public override int Read(byte[] b, int off, int len)
        {
            if (_position >= _end)
                return len == 0 ? 0 : -1;

            var n = Math.Min(len, _end - _position);
            Buffer.BlockCopy(_buffer, _position, b, off, n);
            _position += n;
            return n;
        }

        public override long Skip(long n)
        {
            var skipped = Math.Max(0, Math.Min(n, _end - _position));
            _position += (int)skipped;
            return skipped;
        }

        public override int Available() => _end - _position;
    }
}
