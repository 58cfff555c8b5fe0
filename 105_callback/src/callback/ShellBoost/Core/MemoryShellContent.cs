using System;
using System.IO;
using System.Text;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Represents an in-memory-based storage.
    /// </summary>
    public class MemoryShellContent : ShellContent, IDisposable
    {
        /// <summary>
        /// This stream is owned by the instance and is disposed with it. That includes a stream
        /// passed in by the caller.
        /// </summary>
        private readonly Stream _stream;

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryShellContent">MemoryShellContent</see> class from
        /// a text.
        /// </summary>
        /// <param name="text">The text.</param>
        public MemoryShellContent(string text)
            : this(text, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryShellContent">MemoryShellContent</see> class from
        /// a text with the specified encoding.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="encoding">The encoding used to identify the byte array encoding of the text.</param>
        public MemoryShellContent(string text, Encoding encoding)
        {
            // On .NET Framework, Encoding.Default is the system ANSI code page, so text outside
            // that code page may not round-trip.
            if (encoding == null)
                encoding = Encoding.Default;

            // Null and empty text both give a zero-length stream instead of throwing.
            if (String.IsNullOrEmpty(text))
            {
                _stream = new MemoryStream();
            }
            else
                _stream = new MemoryStream(encoding.GetBytes(text));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryShellContent">MemoryShellContent</see> class from
        /// a byte array.
        /// </summary>
        /// <param name="bytes">The byte array.</param>
        public MemoryShellContent(byte[] bytes)
        {
            // MemoryStream(byte[]) wraps the caller's array without copying and cannot grow.
            // Writes change that array, and a null array gives an empty stream.
            _stream = bytes != null ? new MemoryStream(bytes) : new MemoryStream() ;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MemoryShellContent">MemoryShellContent</see> class from
        /// a stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public MemoryShellContent(Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");

            // Ownership passes here: Dispose closes the caller's stream.
            _stream = stream;
        }

        /// <summary>
        /// Gets current length of the content.
        /// </summary>
        public override long Length
        {
            get { return _stream.Length; }
        }

        /// <summary>
        /// Gets the storage type.
        /// </summary>
        public override STGTY Type
        {
            get { return STGTY.STGTY_STREAM; }
        }

        /// <summary>
        /// Sets the file pointer to a new position, which is computed from the position of 
        /// dlibMove and the origin specified in dwOrigin.
        /// </summary>
        /// <param name="offset">The displacement that is to be added to dwOrigin to arrive at the
        /// new seek pointer.</param>
        /// <param name="origin">The origin for the displacement specified in dlibMove. </param>
        /// <returns>
        /// A <see cref="T:Nullable&lt;Int64&gt;">Int64</see> containing a 64-bit unsigned value 
        /// representing the offset of the seek pointer where this method is called. This member may 
        /// be null.
        /// </returns>
        public override long? Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }

        /// <summary>
        /// Obtains the data from the stream.
        /// </summary>
        /// <param name="array">The byte array to read into.</param>
        /// <param name="count">The number of bytes to read.</param>
        /// <returns>Number of bytes read.</returns>
        public override int Read(byte[] array, int count)
        {
            // Always reads into the start of the array, from the current position of the shared
            // stream.
            return _stream.Read(array, 0, count);
        }

        /// <summary>
        /// Obtains a scoped stream object that represents that has not been opened in transacted mode.
        /// </summary>
        /// <returns>A stream object.</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public override Stream GetContentStream()
        {
            // The same stream instance is returned on every call, so Seek and Read here share its
            // position. Disposing it also disables this object.
            return _stream;
        }

        private bool _disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // The stream is only touched when disposing is true. From the finalizer it may
                // already have been finalized.
                if (disposing)
                {
                    _stream.Dispose();
                }

                _disposedValue = true;
            }
        }

        ~MemoryShellContent()
        {
            // Finalizer path: managed resources are left alone, so this only marks the object as
            // disposed.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer is suppressed because the stream has already been released.
            GC.SuppressFinalize(this);
        }
    }
}
