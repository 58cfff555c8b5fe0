/*
 * Exposes a file on disk as shell content. Size and timestamps come from a FileInfo, while reading
 * and seeking go to a single read stream opened lazily on first use and then shared. Disposing
 * closes that stream only if it was ever opened.
 */
using System;
using callback.ShellBoost.Core.WindowsShell;
using System.IO;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace callback.ShellBoost.Core
{
    public class FileShellContent : ShellContent, IDisposable
    {
        private readonly Lazy<Stream> _stream;

        public FileShellContent(string filePath)
        {
            if (filePath == null)
                throw new ArgumentNullException(nameof(filePath));

            Info = new FileInfo(filePath);
            // Nothing is opened here. The file is first opened when Stream is read, so a missing
            // or locked file fails at that point, not at construction.
            _stream = new Lazy<Stream>(OpenRead);
        }

        public FileInfo Info { get; }

        protected virtual Stream OpenRead() => File.OpenRead(Info.FullName);

        protected virtual Stream Stream => _stream.Value;

        private string _name;

        /// <summary>
        /// Returns the assigned override if there is one, otherwise the file name on disk;
        /// assigning null restores the disk name.
        /// </summary>
        public override string Name
        {
            get
            {
                if (_name != null)
                    return _name;
                else
                  return Info.Name;
            }
            set => _name = value;
        }

        public override long Length => Info.Length;

        public override DateTime CreationTime => Info.CreationTime;

        public override DateTime LastWriteTime => Info.LastWriteTime;

        public override DateTime LastAccessTime => Info.LastAccessTime;

        public override STGTY Type => STGTY.STGTY_STREAM;

        /// <summary>
        /// Always fills the array from index 0, reading from wherever the shared stream currently
        /// stands.
        /// </summary>
        public override int Read(byte[] array, int count) => Stream.Read(array, 0, count);

        public override long? Seek(long offset, SeekOrigin origin) => Stream.Seek(offset, origin);

        public override string ToString() => Info.FullName;

#region IDisposable Support
        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                  // Checking IsValueCreated avoids opening the file only to close it.
                  if (_stream.IsValueCreated)
                      _stream.Value?.Dispose();
                }

                _disposedValue = true;
            }
        }

        ~FileShellContent()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returns the same stream that Read and Seek move, so position changes made through one
        /// are seen by the other.
        /// </summary>
        public override Stream GetContentStream() => Stream;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
#endregion
    }
}
