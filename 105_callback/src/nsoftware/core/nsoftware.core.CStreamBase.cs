/*
 * Abstract stream contract with integer seek origins. Subclasses supply the primitive operations,
 * and the base derives the position and the length from Seek alone.
 */
namespace nsoftware.core
{
    internal abstract class CStreamBase
    {
        public const int STREAM_SEEK_FROM_BEGIN = 0;
        public const int STREAM_SEEK_FROM_CURRENT = 1;
        public const int STREAM_SEEK_FROM_END = 2;

        /// <summary>
        /// Option codes for Check, which are separate from the seek origins even though they share
        /// values.
        /// </summary>
        public const int STREAM_CAN_READ = 0;
        public const int STREAM_CAN_WRITE = 1;
        public const int STREAM_CAN_SEEK = 2;

        public abstract bool Check(int opt);
        public abstract void SetLength(long value);
        public abstract int Read(byte[] buffer, int offset, int count);
        public abstract int Write(byte[] buffer, int offset, int count);
        public abstract long Seek(long offset, int origin);
        public abstract void Flush();
        public abstract void Close();

        public virtual long GetPosition()
        {
            return Seek(0, STREAM_SEEK_FROM_CURRENT);
        }

        public virtual void SetPosition(long value)
        {
            Seek(value, STREAM_SEEK_FROM_BEGIN);
        }

        /// <summary>
        /// Seeks to the end to find the length and then restores the saved position, so the stream
        /// has to support seeking.
        /// </summary>
        public virtual long GetLength()
        {
            long length;
            long pos = GetPosition();
            length = Seek(0, STREAM_SEEK_FROM_END);
            SetPosition(pos);
            return length;
        }
    }
}
