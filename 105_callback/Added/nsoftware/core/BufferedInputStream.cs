namespace nsoftware.core
{
    /// <summary>
    /// Reads another stream through a buffer (java.io.BufferedInputStream).
    /// </summary>
    internal class BufferedInputStream : CoreStream
    {
        private readonly CoreStream _inner;
        private readonly byte[] _buffer = new byte[8192];
        private int _position;
        private int _count;

        public BufferedInputStream(CoreStream inner)
        {
            _inner = inner;
        }

        private bool Fill()
        {
            if (_position < _count)
                return true;

            _position = 0;
            _count = _inner.Read(_buffer, 0, _buffer.Length);
            if (_count <= 0)
            {
                _count = 0;
                return false;
            }
            return true;
        }

        public override int Read() => Fill() ? _buffer[_position++] : -1;

        public override int Read(byte[] b, int off, int len)
        {
            if (len == 0)
                return 0;

            if (!Fill())
                return -1;

            var n = System.Math.Min(len, _count - _position);
            System.Buffer.BlockCopy(_buffer, _position, b, off, n);
            _position += n;
            return n;
        }

        public override int Available() => _count - _position + _inner.Available();

        public override void Close() => _inner.Close();

    }
}
