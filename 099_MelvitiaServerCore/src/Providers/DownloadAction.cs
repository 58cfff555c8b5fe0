namespace Melvitia.Server.Core.Providers
{
    /// <summary>
    /// Indicates whether a download should be performed.
    /// </summary>
    internal enum DownloadAction
    {
        /// <summary>
        /// SkipDownload is zero, so a default DownloadAction means no download.
        /// </summary>
        SkipDownload = 0,
        PerformDownload = 1
    }
}
