using System.IO;

namespace nsoftware.core
{
    /// <summary>
    /// Reads a file (java.io.FileInputStream).
    /// </summary>
    internal class FileInputStream : CoreStream
    {
        private readonly Stream _stream;

        public FileInputStream(string path)
        {
            _stream = j2cs.JavaFile.OpenFile(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public override int Read() => _stream.ReadByte();

        public override int Read(byte[] b, int off, int len)
        {
            if (len == 0)
                return 0;

            var n = _stream.Read(b, off, len);
            return n == 0 ? -1 : n;
        }

        public override int Available() => (int)(_stream.Length - _stream.Position);

        public override void Close() => _stream.Dispose();

    }
}
