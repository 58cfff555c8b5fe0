/*
 * Downloads one WIP DM file version to a local path, choosing the transfer by the version's
 * storage type. OSS and MongoDB files go through the injected downloader with bucket and object
 * keys parsed from the storage URN. Amazon S3 files are fetched from a download URL obtained from
 * the WIP connection. Afterwards the local file's creation and last-write times are set to the
 * given values, and the response carries the lineage URN. The internal constructor lets another
 * URL downloader replace the default WebClient one.
 */
namespace Melvitia.Connector.Forge.Common
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Threading;
    using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
    using Autodesk.Common.Logging;
    using Autodesk.DesktopConnector.DataSources.API;
    using Autodesk.DesktopConnector.DataSources.API.CoreServices;
    using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
    using Autodesk.DM.Wip;
    using Autodesk.DM.Wip.Operations;
    using Autodesk.Extensions;
    using Autodesk.WipDm.Client.Entities;
    using Melvitia.Connector.Forge.Common.Connections;
    using Melvitia.Connector.Forge.Common.Exceptions;
    using Melvitia.Connector.Forge.Common.FileTransfer;
    using static Melvitia.Connector.Forge.Common.OSS.OssFunctions;
    using Melvitia.Connector.Forge.Common.Paths;
    using Melvitia.Connector.Forge.Common.Settings;

    internal class WipFileDownloader
    {
        private readonly IWipConnection wipConnection;
        private readonly IServerSettings settings;
        private readonly IDownloader downloader;
        private readonly OSSFunctionDelegate ossFileDownloader;
        /// <summary>
        /// Called as (url, filePath, requestId) for S3 downloads.
        /// </summary>
        private readonly Action<string, string, string> internetFileDownloader;

        private readonly ExecutionContext _executionContext;

        public WipFileDownloader(ExecutionContext executionContext, IWipConnection wipConnection, IServerSettings settings, IDownloader downloader, OSSFunctionDelegate ossDownloaderFunc)
            : this(executionContext, wipConnection, settings, downloader, ossDownloaderFunc, null)
        {
        }

        /// <summary>
        /// Four dependencies go through IsNotNull. executionContext is not checked here but is read
        /// whenever an S3 download asks for a request id, and a null internetFileDownloader selects
        /// DownloadUrlToFilePath.
        /// </summary>
        internal WipFileDownloader(ExecutionContext executionContext, IWipConnection wipConnection, IServerSettings settings, IDownloader downloader, OSSFunctionDelegate ossDownloaderFunc, Action<string, string, string> internetFileDownloader)
        {
            wipConnection.IsNotNull(nameof(wipConnection));
            settings.IsNotNull(nameof(settings));
            downloader.IsNotNull(nameof(downloader));
            ossDownloaderFunc.IsNotNull(nameof(ossDownloaderFunc));

            this.wipConnection = wipConnection;
            this.settings = settings;
            this.downloader = downloader;
            this._executionContext = executionContext;

            this.ossFileDownloader = ossDownloaderFunc;
            this.internetFileDownloader = internetFileDownloader ?? DownloadUrlToFilePath;
        }

        public DownloadResponse DownloadFile(
            VersionAndLineage vl,
            string filePath,
            DateTime createTime,
            DateTime modifiedTime,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // A null version or a missing VersionedFile throws ForgeCommonException before any
            // file is touched.
            if (vl == null || vl.VersionedFile == null)
            {
                throw new ForgeCommonException("File not found in WIP DM");
            }

            // A storage type other than the three listed matches no case, so nothing is downloaded
            // and execution goes straight on to the timestamp step.
            switch (vl.VersionedFile.StorageType)
            {
                case StorageType.MongoDb:
                    DownloadFromOss(vl, filePath, cancellationToken);
                    break;
                case StorageType.Oss:
                    DownloadFromOss(vl, filePath, cancellationToken);
                    break;
                case StorageType.AmazonS3:
                    DownloadFromS3(vl, filePath, cancellationToken);
                    break;
            }

            // Timestamps are applied after the transfer, so the written file carries createTime
            // and modifiedTime rather than the download time. This step needs a file to exist at
            // filePath.
            var info = new FileInfo(filePath);
            info.CreationTime = createTime;
            info.LastWriteTime = modifiedTime;
            // The dictionary ignores key case, so a lookup of "lineageurn" finds the "LineageUrn"
            // entry.
            return new DownloadResponse(new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "LineageUrn", vl.Lineage.Urn.ToString() },
            });
        }

        private void DownloadFromS3(VersionAndLineage vl, string filePath, CancellationToken cancellationToken)
        {
            // One request id is passed to both the download-URL call and the URL downloader.
            var requestId = _executionContext.GetRequestId();
            var url = this.wipConnection.GetDownloadUrl(vl.VersionedFile.Urn, requestId, cancellationToken);
            internetFileDownloader(url, filePath, requestId);
        }

        /// <summary>
        /// Runs a synchronous WebClient download inside ServiceCallWrapper, tagged as an Amazon S3
        /// call with the request id. No cancellation token reaches this download.
        /// </summary>
        private static void DownloadUrlToFilePath(string url, string filePath, string requestId)
        {
            using (var wc = new WebClient())
            {
                ServiceCallWrapper.Execute(new Logger(), "DownloadFile", ServiceNames.AmazonS3, url, string.Empty, string.Empty, requestId,
                    logrequest => wc.DownloadFile(url, filePath));
            }
        }

        private void DownloadFromOss(VersionAndLineage vl, string filePath, CancellationToken cancellationToken)
        {
            // The performance log scope spans URN parsing and the whole transfer. If no logger is
            // set, the using block receives null and does nothing.
            using (Logging.Logger?.CreatePerformanceLog(LogType.Info, $"{nameof(DownloadFromOss)} {{{nameof(filePath)}}}", filePath))
            {
                if (string.IsNullOrEmpty(vl.VersionedFile.StorageUrn))
                {
                    throw new ForgeCommonException("Storage location not found");
                }

                // The parsed URN must yield bucketId and objectId entries, which become the OSS
                // bucket and object keys.
                var storageUrn = PathConversion.ParseStorageUrn(vl.VersionedFile.StorageUrn);
                var ossBucketKey = storageUrn["bucketId"];
                var ossObjectKey = storageUrn["objectId"];
                // The async download is waited on synchronously, so the calling thread blocks
                // until the transfer completes or the token cancels it.
                this.downloader.DownloadAsync(this.ossFileDownloader, filePath, ossBucketKey, ossObjectKey, cancellationToken).GetAwaiter().GetResult();
            }
        }
    }
}
