using System;
using System.IO;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Contains a <see cref="Stream"/> a the content of a <see cref="ShellIStream"/> item.
    /// </summary>
    public class StreamShellContent : ShellContent
    {
        /// <summary>
        /// When null, the length is read from Stream.Length on each access.
        /// </summary>
        readonly long? _length;

        /// <summary>
        /// Creates a new <see cref="StreamShellContent"/> instance.
        /// </summary>
        /// <param name="stream">
        /// The <see cref="Stream"/> that provides the content of the item. 
        /// </param>
        /// <param name="length">
        /// The length of <paramref name="stream"/>.
        /// If the parameter is omitted, <see cref="Length"/> attempts to discover the length by inspecting <paramref name="stream"/>
        /// which may have undesired consequences, for example by closing the stream if it cannot read its length.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="stream"/> is null.
        /// </exception>
        public StreamShellContent(Stream stream, long? length = null)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            Stream = stream;
            // A supplied length always wins and is not checked against the stream.
            _length = length;
        }

        /// <summary>
        /// Gets the <see cref="Stream"/> that provides the content of the item.
        /// </summary>
        public Stream Stream { get; }

        /// <summary>
        /// Gets the length of the <see cref="Stream"/>.
        /// </summary>
        /// <seealso cref="ShellIStreamItem.Length"/>
        public override long Length
        {
            get
            {
                if (_length != null)
                    return _length.Value;

                // Non-seekable streams throw NotSupportedException here, so pass a length for
                // them.
                return Stream.Length;
            }
        }

        public override STGTY Type { get { return STGTY.STGTY_STREAM; } }

        /// <summary>
        /// Disposes the wrapped stream, so the stream passed in is owned by this object.
        /// </summary>
        public void Dispose()
        {
            Stream.Dispose();
        }

        public override long? Seek(long offset, SeekOrigin origin)
        {
            // Returns the new position of the stream.
            return Stream.Seek(offset, origin);
        }

        /// <summary>
        /// Copies the content of the <see cref="Stream"/> to an array.
        /// </summary>
        /// <param name="array">
        /// An array to copy content to.
        /// </param>
        /// <param name="count">
        /// The maximum number of bytes to read.
        /// </param>
        /// <returns>
        /// The number of bytes written to <paramref name="array"/>, or 0 if there is nothing left to write.
        /// </returns>
        public override int Read(byte[] array, int count)
        {
            // Always fills the array from index 0. count must not exceed array.Length.
            return Stream.Read(array, 0, count);
        }

        /// <summary>
        /// Gets the content of the <see cref="StreamShellContent"/>, represented by the <see cref="System.IO.Stream"/> property.
        /// </summary>
        /// <returns>
        /// The <see cref="Stream"/>.
        /// </returns>
        public override Stream GetContentStream()
        {
            // Returns the same instance Read and Seek use, so position changes are shared.
            return Stream;
        }
    }
}
