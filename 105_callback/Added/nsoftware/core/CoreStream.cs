using System;
using System.IO;

namespace nsoftware.core
{
    /// <summary>
    /// A stream with java.io stream calls on top of System.IO.Stream: Read returns -1 at the end,
    /// the array forms are built on the single-byte forms unless a subclass overrides them.
    /// </summary>
    internal abstract class CoreStream : Stream
    {
        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        /// <summary>The stream itself: the calls that take a base stream read through the java.io calls.</summary>
        public virtual CoreStream BaseStream => this;

        public virtual int Read()
        {
            throw new NotSupportedException();
        }

        public virtual int Read(byte[] b) => Read(b, 0, b.Length);

        public override int Read(byte[] b, int off, int len)
        {
            if (len == 0)
                return 0;

            var c = Read();
            if (c == -1)
                return -1;

            b[off] = (byte)c;
            var i = 1;
            for (; i < len; i++)
            {
                c = Read();
                if (c == -1)
                    break;

                b[off + i] = (byte)c;
            }
            return i;
        }

        public virtual long Skip(long n)
        {
            long skipped = 0;
            while (skipped < n && Read() != -1)
            {
                skipped++;
            }
            return skipped;
        }

        public virtual int Available() => 0;

        public virtual bool MarkSupported() => false;

        public virtual void Write(int val)
        {
            throw new NotSupportedException();
        }

        public virtual void Write(byte[] b) => Write(b, 0, b.Length);

        public override void Write(byte[] b, int off, int len)
        {
            for (var i = off; i < off + len; i++)
            {
                Write(b[i]);
            }
        }

        public virtual void Write(string s) => Write(Converter.GetPlatformBytes(s));

        public virtual void Write(char c) => Write((int)c);

        public virtual void Write(long i) => Write(i.ToString());

        public override void Flush()
        {
        }
    }
}
