using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// A System.IO stream over a COM IStream.
    /// </summary>
    public class StreamOnIStream : Stream
    {
        private const int STGC_DEFAULT = 0;
        private const int STATFLAG_NONAME = 1;

        private IStream _stream;

        public StreamOnIStream(IStream stream)
        {
            _stream = stream ?? throw new ArgumentNullException(nameof(stream));
        }

        public IStream NativeStream => _stream;

        public override bool CanRead => _stream != null;
        public override bool CanSeek => _stream != null;
        public override bool CanWrite => _stream != null;

        public override long Length
        {
            get
            {
                _stream.Stat(out var stat, STATFLAG_NONAME);
                return stat.cbSize;
            }
        }

        public override long Position
        {
            get => Seek(0, SeekOrigin.Current);
            set => Seek(value, SeekOrigin.Begin);
        }

        public override void Flush() => _stream.Commit(STGC_DEFAULT);

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException(nameof(buffer));

            var bytes = offset == 0 ? buffer : new byte[count];
            var read = Marshal.AllocCoTaskMem(sizeof(int));
            try
            {
                _stream.Read(bytes, count, read);
                var n = Marshal.ReadInt32(read);
                if (offset != 0)
                {
                    Buffer.BlockCopy(bytes, 0, buffer, offset, n);
                }
                return n;
            }
            finally
            {
                Marshal.FreeCoTaskMem(read);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException(nameof(buffer));

            var bytes = buffer;
            if (offset != 0)
            {
                bytes = new byte[count];
                Buffer.BlockCopy(buffer, offset, bytes, 0, count);
            }
            _stream.Write(bytes, count, IntPtr.Zero);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            var position = Marshal.AllocCoTaskMem(sizeof(long));
            try
            {
                _stream.Seek(offset, (int)origin, position);
                return Marshal.ReadInt64(position);
            }
            finally
            {
                Marshal.FreeCoTaskMem(position);
            }
        }

        public override void SetLength(long value) => _stream.SetSize(value);

        protected override void Dispose(bool disposing)
        {
            _stream = null;
            base.Dispose(disposing);
        }
    }
}
