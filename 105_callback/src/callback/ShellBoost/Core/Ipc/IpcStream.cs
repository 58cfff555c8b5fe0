/*
 * Exposes a managed Stream as ShellContent of stream type in direct mode, and registers itself
 * under an IpcCookie for its lifetime. Dispose always removes that registration, but it disposes
 * the wrapped stream only when the constructor was told to.
 */
using callback.ShellBoost.Core.WindowsShell;
using System;
using System.IO;

namespace callback.ShellBoost.Core.Ipc
{
    internal sealed class IpcStream : ShellContent, IDisposable
    {
        /// <summary>
        /// 1,048,576 minus 8,192, which is 1,040,384 bytes.
        /// </summary>
        public const int DEFAULT_BUFFER_SIZE = 1024 * 1024 - 8 * 1024; // Make sure to account for IPC overhead
        internal readonly IpcCookie _ipcCookie;
        private readonly bool _dispose;
        private readonly Stream _stream;
        public IpcStream(Stream stream, bool dispose)
        {
            _ipcCookie = IpcCookie.Create(this);
            _stream = stream;
            _dispose = dispose;
        }
        public override STGTY Type => STGTY.STGTY_STREAM;
        public override STGM Mode => STGM.STGM_DIRECT;
        public override long Length
        {
            get
            {
                try
                {
                    return _stream.Length;
                }
                catch
                {
                    // A stream that cannot report its length, such as a non-seekable one, is
                    // reported as empty rather than throwing.
                    return 0;
                }
            }
        }
        public override int Read(byte[] array, int count)
        {
            // Bytes always land at the start of array, and the return value is the count actually
            // read, which may be less than count.
            return _stream.Read(array, 0, count);
        }
        public override long? Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }
        public void Dispose()
        {
            if (_dispose)
            {
                _stream?.Dispose();
            }
            IpcCookie.Remove(_ipcCookie);
        }

        public override Stream GetContentStream()
        {
            return _stream;
        }
    }
}
