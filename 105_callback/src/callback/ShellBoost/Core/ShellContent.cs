using System;
using System.IO;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    ///
    /// <summary>
    ///     Represents the storage object that provides access to the content.
    /// </summary>
    ///
    /// <remarks>
    ///     <para>Most methods in this class may throw exceptions.</para>
    /// </remarks>
    ///
    public abstract class ShellContent
    {
        ///
        /// <summary>
        ///     When overridden in a derived class, reads data into a buffer in
        ///     an unmanaged storage object's stream and provides the number of
        ///     bytes read.
        /// </summary>
        ///
        /// <param name="array">
        ///     Array to receive the data read.
        /// </param>
        ///
        /// <param name="count">
        ///     Number of bytes to read; should not exceed the length of
        ///     <paramref name="array"/>.
        /// </param>
        ///
        /// <returns>
        ///     The number of bytes that were read into the provided array.
        /// </returns>
        ///
        /// <remarks>
        ///     <para>
        ///         Reading is performed at the stream's current seek pointer.
        ///         The seek pointer keeps track of the current location in the
        ///         stream.
        ///     </para>
        ///
        ///     <para>
        ///         Calling this method advances the seek pointer to the next
        ///         unread byte.
        ///     </para>
        /// </remarks>
        ///
        public abstract int Read(byte[] array, int count);

        ///
        /// <summary>
        ///     When overridden in a derived class, seeks to the specified
        ///     position in a unmanaged storage object's stream.
        /// </summary>
        ///
        /// <param name="offset">
        ///     Number of bytes to move.
        /// </param>
        ///
        /// <param name="origin">
        ///     Origin from which to seek.
        /// </param>
        ///
        /// <returns>
        ///     The absolute seek offset, or <c>null</c> if not known.
        /// </returns>
        ///
        public abstract long? Seek(
            long offset, SeekOrigin origin);

        ///
        /// <summary>
        ///     When overridden in a derived class, gets the name of the 
        ///     content.
        /// </summary>
        ///
        /// <value>
        ///     A string containing the name of the content.
        /// </value>
        ///
        public virtual string Name { get; set; }

        ///
        /// <summary>
        ///     When overridden in a derived class, gets the size of the stream.
        /// </summary>
        ///
        public virtual long Length { get; }

        ///
        /// <summary>
        ///     When overridden in a derived class, gets or sets the time of the
        ///     last access to the object.
        /// </summary>
        ///
        public virtual DateTime LastAccessTime { get; set; }

        ///
        /// <summary>
        ///     When overridden in a derived class, gets or sets the time of the
        ///     last write to the object.
        /// </summary>
        ///
        public virtual DateTime LastWriteTime { get; set; }

        ///
        /// <summary>
        ///     When overridden in a derived class, gets or sets the time of the
        ///     creation of the object.
        /// </summary>
        ///
        /// <value>
        ///     The time at which the object was created.
        /// </value>
        ///
        public virtual DateTime CreationTime { get; set; }

        ///
        /// <summary>
        ///     When overridden in a derived class, gets the type of the
        ///     object.
        /// </summary>
        ///
        /// <value>
        ///     One of the enumeration values that indicates the type of the 
        ///     object.
        /// </value>
        ///
        public virtual STGTY Type { get; }

        ///
        /// <summary>
        ///     When overridden in a derived class, gets information on the
        ///     kinds of locking supported for this object.
        /// </summary>
        ///
        /// <value>
        ///     The flags that define the types of supported locks. Contains a
        ///     combination of values from the LOCKTYPE enumeration.
        /// </value>
        ///
        public virtual LOCKTYPE LocksSupported { get; }

        ///
        /// <summary>
        ///     When overridden in a derived class, gets the class 
        ///     identifier (CLSID) assigned to the storage object.
        /// </summary>
        ///
        /// <value>
        ///     The CLSID of the content.
        /// </value>
        ///
        public virtual Guid Clsid { get; }

        ///
        /// <summary>
        ///     When overridden in a derived class, gets the access mode to use
        ///     when opening the object.
        /// </summary>
        ///
        public virtual STGM Mode { get; }

        ///
        /// <summary>
        ///     When overridden in a derived class, gets storage object state
        ///     information.
        /// </summary>
        ///
        public virtual int StateBits { get; }

        ///
        /// <summary>
        ///     Retrieves the content data as a data stream.
        /// </summary>
        ///
        /// <returns>
        ///     A <see cref="Stream" /> object allowing for accessing the
        ///     content.
        /// </returns>
        ///
        public virtual Stream GetContentStream() =>
            new ContentStream(this);

        /// <summary>
        /// Read-only Stream adapter over ShellContent. ShellContent has no position getter, so the
        /// position is tracked here from Read counts and Seek results.
        /// </summary>
        private class ContentStream : Stream
        {
            private readonly ShellContent _content;
            private long _position;

            public ContentStream(ShellContent content) =>
                _content = content;

            /// <summary>
            /// Seeking is always reported as available. Whether a seek moves anything depends on
            /// the content's Seek.
            /// </summary>
            public override bool CanRead => true;
            public override bool CanSeek => true;
            public override bool CanWrite => false;
            public override long Length => _content.Length;

            public override long Position
            {
                get => _position;
                // Setting Position goes through Seek. If the content cannot report the new offset,
                // the position stays unchanged.
                set => Seek(value, SeekOrigin.Begin);
            }

            /// <summary>
            /// Nothing is ever written, so there is nothing to flush.
            /// </summary>
            public override void Flush() { }

            public override int Read(byte[] buffer, int offset, int count)
            {
                byte[] rgbRead;
                // With offset 0 the data lands directly in the caller's buffer. Any other offset
                // reads into a temporary array of count bytes first.
                if (offset == 0)
                    rgbRead = buffer;
                else
                {
                    rgbRead = new byte[count];
                }

                int read = _content.Read(rgbRead, count);
                if (offset != 0)
                {
                    // Copies only the bytes actually read. For example, offset 10, count 4 and 3
                    // bytes read fill buffer[10..12].
                    Buffer.BlockCopy(rgbRead, 0, buffer, offset, read);
                }

                // Advances by the bytes actually read, so a short read moves the position by less
                // than count.
                _position += read;

                return read;
            }

            public override long Seek(long offset, SeekOrigin origin)
            {
                // The content returns null when it cannot tell the absolute offset.
                var newPos = _content.Seek(offset, origin);
                if (newPos != null)
                {
                    _position = newPos.Value;
                    return newPos.Value;
                }

                // An unknown offset returns 0 and leaves the tracked position as it was.
                return 0;
            }

            public override void SetLength(long value)
            {
                // The adapter is read-only; CanWrite is false.
                throw new NotSupportedException();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                throw new NotSupportedException();
            }
        }
    }
}
