/*
 * Serves an item's content from a local file that a web file cache downloads on demand. The first
 * member that needs data calls GetStream, which asks the cache for the file's local path and opens
 * it for shared reading. Later calls reuse that open stream. Length, times, reads and seeks all go
 * through this stream or the downloaded file, and Dispose closes the stream.
 */
using System;
using System.IO;
using System.Threading;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// Contains the content of a <see cref="ShellItem"/>.
    /// </summary>
    public class WebCacheShellContent : ShellContent, IDisposable
    {
        /// <summary>
        /// _filePath and _stream are set together by GetStream and stay null until the first
        /// download.
        /// </summary>
        readonly WebFileCache _cache;
        string _filePath;
        FileStream _stream;

        public WebCacheShellContent(WebFileCache cache, string url, WebFileCacheRequestOptions downloadOptions = null)
        {
            // Only the cache is checked; Url is handed to the cache unchanged.
            if (cache == null)
                throw new ArgumentNullException("cache");

            _cache = cache;
            Url = url;
            DownloadOptions = downloadOptions;
        }

        public string Url { get; }
        public WebFileCacheRequestOptions DownloadOptions { get; set; }

        public override DateTime LastWriteTime
        {
            get
            {
                // Forces the download first so the cache can report file info for Url. When the
                // cache has no info, the time is DateTime.MinValue.
                GetStream();

                var fileInfo = _cache.GetDownloadedFileInfo(Url);
                if (fileInfo != null)
                    return fileInfo.LastModified;

                return DateTime.MinValue;
            }
        }

        public override DateTime LastAccessTime
        {
            get
            {
                GetStream();

                // Taken from the downloaded local copy rather than from the cache.
                if (_filePath != null && IOUtilities.FileExists(_filePath))
                    return new FileInfo(_filePath).LastAccessTime;

                return DateTime.MinValue;
            }
        }

        public override DateTime CreationTime
        {
            // The cache reports only a modification time, so creation time returns that same
            // value.
            get { return LastWriteTime; }
        }

        public override long Length
        {
            get
            {
                GetStream();
                // Returns 0 when no stream could be opened.
                return _stream?.Length ?? 0;
            }
        }

        protected virtual Stream GetStream()
        {
            if (_stream != null)
                return _stream;

            // If Download or the FileStream constructor throws, nothing is stored, and the next
            // call tries again. FileShare.ReadWrite lets other handles keep writing the cached
            // file while it is open here.
            _filePath = _cache.Download(Url, DownloadOptions);
            _stream = new FileStream(_filePath, FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
            return _stream;
        }

        /// <summary>
        /// Gets the content of the <see cref="WebCacheShellContent"/>, represented by the <see cref="System.IO.Stream"/> property.
        /// </summary>
        /// <returns>
        /// The <see cref="Stream"/>.
        /// </returns>
        public override Stream GetContentStream()
        {
            return GetStream();
        }

        public override int Read(byte[] array, int count)
        {
            var source = GetStream();
            if (source == null)
                return 0;

            // Reads from the current stream position into the start of array, at most count bytes,
            // and returns 0 at end of file.
            return _stream.Read(array, 0, count);
        }

        public override long? Seek(long offset, SeekOrigin origin)
        {
            var source = GetStream();
            // default for long? is null, meaning no position is available.
            if (source == null)
                return default;

            return _stream.Seek(offset, origin);
        }

        #region IDisposable Support

        /// <summary>
        /// Set once, so a second Dispose call does nothing.
        /// </summary>
        bool _disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    // Exchange takes the stream and clears the field in one atomic step, so
                    // concurrent Dispose calls close it only once.
                    Interlocked.Exchange(ref _stream, null)?.Dispose();
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Passes false, so finalization does not touch the managed stream and only marks the
        /// object disposed.
        /// </summary>
        ~WebCacheShellContent()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Once the stream has been released explicitly, finalization is no longer needed and
            // is skipped.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
