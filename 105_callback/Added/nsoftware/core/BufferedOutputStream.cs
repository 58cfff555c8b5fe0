namespace nsoftware.core
{
    /// <summary>
    /// Writes another stream through a buffer (java.io.BufferedOutputStream).
    /// </summary>
    internal class BufferedOutputStream : CoreStream
    {
        private readonly CoreStream _inner;
        private readonly byte[] _buffer = new byte[8192];
        private int _count;

        public BufferedOutputStream(CoreStream inner)
        {
            _inner = inner;
        }

        public override void Write(int val)
        {
            if (_count == _buffer.Length)
            {
                FlushBuffer();
            }
            _buffer[_count++] = (byte)val;
        }

        public override void Write(byte[] b, int off, int len)
        {
            if (len >= _buffer.Length)
            {
                FlushBuffer();
                _inner.Write(b, off, len);
                return;
            }

            if (len > _buffer.Length - _count)
            {
                FlushBuffer();
            }
            System.Buffer.BlockCopy(b, off, _buffer, _count, len);
            _count += len;
        }

        private void FlushBuffer()
        {
            if (_count > 0)
            {
                _inner.Write(_buffer, 0, _count);
                _count = 0;
            }
        }

        public override void Flush()
        {
            FlushBuffer();
            _inner.Flush();
        }

        public override void Close()
        {
            Flush();
            _inner.Close();
        }
    }
}
