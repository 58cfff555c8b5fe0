using System.IO;

namespace nsoftware.core
{
    /// <summary>
    /// Collects written bytes in memory (java.io.ByteArrayOutputStream).
    /// </summary>
    internal class ByteArrayOutputStream : CoreStream
    {
        private readonly MemoryStream _stream = new MemoryStream();

        public override void Write(int val) => _stream.WriteByte((byte)val);

        public override void Write(byte[] b, int off, int len) => _stream.Write(b, off, len);

        public int Size() => (int)_stream.Length;

        public void Reset() => _stream.SetLength(0);

        public byte[] ToByteArray() => _stream.ToArray();
    }
}
