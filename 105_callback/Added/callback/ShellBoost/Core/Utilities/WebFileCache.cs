using System;
using System.IO;
using System.Net;
using System.Diagnostics;

namespace callback.ShellBoost.Core.Utilities
{
    /// <summary>
    /// A folder of downloaded web files, one file per URL (named by the URL's hash).
    /// </summary>
    public class WebFileCache
    {
        public WebFileCache(string directoryPath)
        {
            DirectoryPath = directoryPath ?? throw new ArgumentNullException(nameof(directoryPath));
        }

        public string DirectoryPath { get; }
        public ILogger Logger { get; set; }

        private string GetFilePath(string url) => Path.Combine(DirectoryPath, Conversions.ComputeGuidHash(url).ToString("N"));

        /// <summary>The cached file of a URL; null when it was not downloaded.</summary>
        public WebFileCacheFileInfo GetDownloadedFileInfo(string url)
        {
            if (url == null)
                throw new ArgumentNullException(nameof(url));

            var path = GetFilePath(url);
            return File.Exists(path) ? new WebFileCacheFileInfo(path, File.GetLastWriteTime(path)) : null;
        }

        /// <summary>Downloads <paramref name="url"/> into the cache (once) and gives the file's path.</summary>
        public string Download(string url, WebFileCacheRequestOptions options = null)
        {
            if (url == null)
                throw new ArgumentNullException(nameof(url));

            var path = GetFilePath(url);
            if (File.Exists(path))
                return path;

            IOUtilities.FileCreateDirectory(path, true);
            var temp = path + ".tmp";
            using (var client = new WebClient())
            {
                Logger?.Log(TraceLevel.Verbose, "Downloading " + url, nameof(Download));
                client.DownloadFile(url, temp);
                var lastModified = client.ResponseHeaders?[HttpResponseHeader.LastModified];
                File.Move(temp, path);
                if (lastModified != null && DateTime.TryParse(lastModified, out var date))
                {
                    File.SetLastWriteTime(path, date);
                }
            }
            return path;
        }
    }

    public sealed class WebFileCacheFileInfo
    {
        internal WebFileCacheFileInfo(string filePath, DateTime lastModified)
        {
            FilePath = filePath;
            LastModified = lastModified;
        }

        public string FilePath { get; }
        public DateTime LastModified { get; }
    }
}
