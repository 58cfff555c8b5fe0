using System.IO;

namespace nsoftware.core
{
    /// <summary>
    /// Writes a file, replacing it (java.io.FileOutputStream).
    /// </summary>
    internal class FileOutputStream : CoreStream
    {
        private readonly Stream _stream;

        public FileOutputStream(string path)
        {
            _stream = j2cs.JavaFile.OpenFile(path, FileMode.Create, FileAccess.Write, FileShare.Read);
        }

        public override void Write(int val) => _stream.WriteByte((byte)val);

        public override void Write(byte[] b, int off, int len) => _stream.Write(b, off, len);

        public override void Flush() => _stream.Flush();

        public override void Close() => _stream.Dispose();
    }
}
