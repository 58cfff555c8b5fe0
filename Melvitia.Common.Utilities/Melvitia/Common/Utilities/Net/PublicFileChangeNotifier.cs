using System;
using System.IO;
using System.Text;
using System.Threading;
using Melvitia.Common.Utilities.Resource;

namespace Melvitia.Common.Utilities.Net;

/// <summary>
/// Downloads a public file now and on a timer, and reports each check through DownloadComplete.
/// A good download is kept in the fallback cache (when configured); when a download fails, the
/// cached copy, else the installed copy, is delivered instead.
/// </summary>
public sealed class PublicFileChangeNotifier : IDisposable
{
    private readonly PublicFileDownloader _downloader;
    private readonly Uri _uri;
    private readonly object _lock = new object();
    private Timer? _timer;
    private string? _lastDelivered;
    private string? _cacheFile;
    private string? _installedFile;
    private int _inProgress;

    public PublicFileChangeNotifier(Uri uri, ProxyWrapper proxyWrapper, IFileContentValidator validator)
    {
        _uri = uri ?? throw new ArgumentNullException(nameof(uri));
        _downloader = new PublicFileDownloader(uri, proxyWrapper, validator);
    }

    public event EventHandler<DownloadCompleteEventArgs>? DownloadComplete;

    public bool IsUpdateInProgress => Volatile.Read(ref _inProgress) != 0;

    public void ConfigureFallbackCache(Autodesk.Common.IO.FolderPath cacheFolder, Autodesk.Common.IO.FilePath installedFile)
    {
        _cacheFile = Path.Combine(cacheFolder, Path.GetFileName(_uri.LocalPath));
        _installedFile = installedFile;
    }

    public void StartMonitoring(bool checkOnStart, TimeSpan interval)
    {
        lock (_lock)
        {
            _timer?.Dispose();
            _timer = new Timer(_ => DownloadUpdateNow(), null, checkOnStart ? TimeSpan.Zero : interval, interval);
        }
    }

    public void StopMonitoring()
    {
        lock (_lock)
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    public void ChangeUpdateInterval(TimeSpan interval)
    {
        lock (_lock)
        {
            _timer?.Change(interval, interval);
        }
    }

    /// <summary>Checks once, now, on the calling thread, and returns what it raised; a check already running makes this one return null at once.</summary>
    public DownloadCompleteEventArgs? DownloadUpdateNow()
    {
        if (Interlocked.Exchange(ref _inProgress, 1) != 0)
        {
            return null;
        }

        try
        {
            var downloaded = _downloader.DownloadFile();
            string? contents = null;
            var source = FileContentSource.None;
            if (downloaded.Result == DownloadFileResult.Success)
            {
                contents = downloaded.FileContents;
                source = FileContentSource.Download;
                WriteCache(contents!);
            }
            else if (TryRead(_cacheFile, out contents))
            {
                source = FileContentSource.FallbackCache;
            }
            else if (TryRead(_installedFile, out contents))
            {
                source = FileContentSource.InstalledFile;
            }

            var hasChanged = contents != null && !string.Equals(contents, _lastDelivered, StringComparison.Ordinal);
            if (contents != null)
            {
                _lastDelivered = contents;
            }

            var args = new DownloadCompleteEventArgs(downloaded.Result, downloaded.Error, contents, source, hasChanged);
            DownloadComplete?.Invoke(this, args);
            return args;
        }
        finally
        {
            Volatile.Write(ref _inProgress, 0);
        }
    }

    public void Dispose() => StopMonitoring();

    private void WriteCache(string contents)
    {
        if (_cacheFile is null)
        {
            return;
        }

        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_cacheFile)!);
            File.WriteAllText(_cacheFile, contents, Encoding.UTF8);
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            // The cache is a convenience; the delivered download stands.
        }
    }

    private static bool TryRead(string? path, out string? contents)
    {
        contents = null;
        if (path is null || !File.Exists(path))
        {
            return false;
        }

        try
        {
            contents = File.ReadAllText(path, Encoding.UTF8);
            return true;
        }
        catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
        {
            return false;
        }
    }
}
