/*
 * Moves files between local disk and an object store through the direct S3 file transfer client,
 * and serves as both downloader and uploader. Each download or upload builds a fresh client from a
 * new ClientConfiguration. Its token callbacks read from the WIP connection, its endpoint comes
 * from the server settings, and core feature flags override chunk size, timeout and retry values
 * when they are set. Both transfers log their arguments before the call and the result metadata
 * after it. They run the client call through one helper that turns the client's exceptions into
 * the connector's expected-exception types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Autodesk.FileTransfer.Client;
using Autodesk.FileTransfer.Client.Contracts;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.OSS;
using Melvitia.Connector.Forge.Common.Settings;
using Melvitia.Common.Contracts.Interfaces;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API;
using Autodesk.DesktopConnector.DataSources.API.CoreServices;
using static Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging;

namespace Melvitia.Connector.Forge.Common.FileTransfer
{
    public class DirectS3FileTransferer : IDownloader, IUploader
    {
        private readonly IFileTransferClientFactory _fileTransferClientFactory;
        /// <summary>
        /// Supplies bearer tokens to the transfer client and the request id prefix sent with each
        /// transfer.
        /// </summary>
        private readonly IWipConnection _wipConn;
        private readonly IServerSettings _serverSettings;

        public DirectS3FileTransferer(IFileTransferClientFactory fileTransferClientFactory, IWipConnection wipConn, IServerSettings serverSettings)
        {
            Check.IsNotNull(fileTransferClientFactory, nameof(fileTransferClientFactory));
            Check.IsNotNull(wipConn, nameof(wipConn));
            Check.IsNotNull(serverSettings, nameof(serverSettings));

            _fileTransferClientFactory = fileTransferClientFactory;
            _wipConn = wipConn;
            _serverSettings = serverSettings;
        }

        /// <summary>
        /// Token callback given to ClientConfiguration. It throws if the token is already
        /// cancelled; otherwise it returns the connection's token, fetched with false, as an
        /// already completed task.
        /// </summary>
        private Task<string> ClientConfigurationTokenProviderFunc(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            return Task.FromResult(_wipConn.GetBearerToken(false));
        }

        /// <summary>
        /// Refresh callback: it calls GetBearerToken with true and drops the returned string, so
        /// any effect comes from the connection's own state.
        /// </summary>
        private void ClientConfigurationRefreshTokenProviderAction()
        {
            _wipConn.GetBearerToken(true);
        }

        /// <summary>
        /// Built anew for every transfer, so feature flag values are read again on each call. Any
        /// flag left null keeps the value ClientConfiguration already holds.
        /// </summary>
        private ClientConfiguration CreateClientConfiguration()
        {
            var baseUrl = _serverSettings.DirectS3ApiBase;
            var apiPath = _serverSettings.DirectS3ApiPath;
            var config = new ClientConfiguration(ClientConfigurationTokenProviderFunc, ClientConfigurationRefreshTokenProviderAction, baseUrl, apiPath);
            var coreFeatureFlags = CoreFeatureFlagConfiguration.Instance.Flags;
            config.UploadConfiguration.ChunkSize = coreFeatureFlags.S3ConfiguredUploadChunkSize ?? config.UploadConfiguration.ChunkSize;
            config.DownloadConfiguration.ChunkSize = coreFeatureFlags.S3ConfiguredDownloadChunkSize ?? config.DownloadConfiguration.ChunkSize;
            // Timeout flags are taken as seconds; for example, a flag of 90 gives a timeout of 1
            // minute 30 seconds, and a null flag keeps the default.
            config.UploadConfiguration.Timeout = coreFeatureFlags.S3ConfiguredUploadTimeout != null ? TimeSpan.FromSeconds((double)coreFeatureFlags.S3ConfiguredUploadTimeout) : config.UploadConfiguration.Timeout;
            config.DownloadConfiguration.Timeout = coreFeatureFlags.S3ConfiguredDownloadTimeout != null ? TimeSpan.FromSeconds((double)coreFeatureFlags.S3ConfiguredDownloadTimeout) : config.DownloadConfiguration.Timeout;
            config.Retries = coreFeatureFlags.S3ConfiguredRetries ?? config.Retries;
            return config;
        }

        /// <summary>
        /// Check rejects a null or whitespace path, bucket or key before any client is made or file
        /// is opened.
        /// </summary>
        public async Task DownloadAsync(OssFunctions.OSSFunctionDelegate ossFileDownloader, string filePath, string bucketName, string objectKey, CancellationToken cancellationToken)
        {
            Check.IsNotNullOrWhitespace(filePath, nameof(filePath));
            Check.IsNotNullOrWhitespace(bucketName, nameof(bucketName));
            Check.IsNotNullOrWhitespace(objectKey, nameof(objectKey));

            var client = _fileTransferClientFactory.CreateFileTransferClient(CreateClientConfiguration());

            // Create truncates an existing file, so no old trailing bytes remain after the download.
            using var fileStream = new FileStream(filePath, FileMode.Create);
            // Logger comes from the statically imported CoreServices.Logging; the null-conditional
            // call skips logging when it is not set.
            Logger?.Log(LogType.Debug, new[]
                {
                    new KeyValuePair<string, string>("BucketName", bucketName),
                    new KeyValuePair<string, string>("ObjectKey", objectKey),
                    new KeyValuePair<string, string>("FilePath", filePath)
                },
                "Pre-DownloadAsync");
            // The stream stays open until the method ends. If the transfer throws, using disposes
            // it and the file keeps whatever bytes were written before the failure.
            var fileTransferClientDownloadResult = await CallWithErrorHandlingAsync(async () =>
                    await client.DownloadFileAsync(bucketName, objectKey, fileStream, _wipConn.RequestIdPrefix, cancellationToken).ConfigureAwait(false));
            // Each missing metadata field is logged as the text NULL instead of being left out,
            // and only this download log includes Hash.
            Logger?.Log(LogType.Debug, new[]
                {
                    new KeyValuePair<string, string>("CreationDate", fileTransferClientDownloadResult.Metadata?.CreationDate != null ? fileTransferClientDownloadResult.Metadata.CreationDate.ToString() : "NULL"),
                    new KeyValuePair<string, string>("DispositionType", fileTransferClientDownloadResult.Metadata?.DispositionType != null ? fileTransferClientDownloadResult.Metadata.DispositionType : "NULL"),
                    new KeyValuePair<string, string>("FileName", fileTransferClientDownloadResult.Metadata?.FileName != null ? fileTransferClientDownloadResult.Metadata.FileName : "NULL"), 
                    new KeyValuePair<string, string>("FileNameStar", fileTransferClientDownloadResult.Metadata?.FileNameStar != null ? fileTransferClientDownloadResult.Metadata.FileNameStar : "NULL"),
                    new KeyValuePair<string, string>("Hash", fileTransferClientDownloadResult.Hash),
                    new KeyValuePair<string, string>("ModificationDate", fileTransferClientDownloadResult.Metadata?.ModificationDate != null ? fileTransferClientDownloadResult.Metadata.ModificationDate.ToString() : "NULL"),
                    new KeyValuePair<string, string>("Name", fileTransferClientDownloadResult.Metadata?.Name != null ? fileTransferClientDownloadResult.Metadata.Name : "NULL"),
                    new KeyValuePair<string, string>("ReadDate", fileTransferClientDownloadResult.Metadata?.ReadDate != null ? fileTransferClientDownloadResult.Metadata.ReadDate.ToString() : "NULL"),
                    new KeyValuePair<string, string>("Size", fileTransferClientDownloadResult.Metadata?.Size != null ? fileTransferClientDownloadResult.Metadata.Size.ToString() : "NULL")
                },
                "DownloadAsync ContentDispositionHeaderValue");
        }

        /// <summary>
        /// Unlike DownloadAsync, this method does not check its arguments before passing them to
        /// the client.
        /// </summary>
        public async Task UploadAsync(OssFunctions.OSSFunctionDelegate ossFileUploader, string filePath, string bucketName, string objectKey, CancellationToken cancellationToken)
        {
            var client = _fileTransferClientFactory.CreateFileTransferClient(CreateClientConfiguration());

            Logger?.Log(LogType.Debug, new[]
                {
                    new KeyValuePair<string, string>("BucketName", bucketName),
                    new KeyValuePair<string, string>("ObjectKey", objectKey),
                    new KeyValuePair<string, string>("FilePath", filePath)
                },
                "Pre-UploadAsync");
            // The file is handed over by path, so the client opens and reads it; no stream is held
            // here.
            var fileTransferClientUploadResult = await CallWithErrorHandlingAsync(async () =>
                    await client.UploadFileAsync(bucketName, objectKey, filePath, _wipConn.RequestIdPrefix, cancellationToken).ConfigureAwait(false));
            // The same metadata log as the download, except that Hash is not included.
            Logger?.Log(LogType.Debug, new[]
                {
                    new KeyValuePair<string, string>("CreationDate", fileTransferClientUploadResult.Metadata?.CreationDate != null ? fileTransferClientUploadResult.Metadata.CreationDate.ToString() : "NULL"),
                    new KeyValuePair<string, string>("DispositionType", fileTransferClientUploadResult.Metadata?.DispositionType != null ? fileTransferClientUploadResult.Metadata.DispositionType : "NULL"),
                    new KeyValuePair<string, string>("FileName", fileTransferClientUploadResult.Metadata?.FileName != null ? fileTransferClientUploadResult.Metadata.FileName : "NULL"), 
                    new KeyValuePair<string, string>("FileNameStar", fileTransferClientUploadResult.Metadata?.FileNameStar != null ? fileTransferClientUploadResult.Metadata.FileNameStar : "NULL"),
                    new KeyValuePair<string, string>("ModificationDate", fileTransferClientUploadResult.Metadata?.ModificationDate != null ? fileTransferClientUploadResult.Metadata.ModificationDate.ToString() : "NULL"),
                    new KeyValuePair<string, string>("Name", fileTransferClientUploadResult.Metadata?.Name != null ? fileTransferClientUploadResult.Metadata.Name : "NULL"),
                    new KeyValuePair<string, string>("ReadDate", fileTransferClientUploadResult.Metadata?.ReadDate != null ? fileTransferClientUploadResult.Metadata.ReadDate.ToString() : "NULL"),
                    new KeyValuePair<string, string>("Size", fileTransferClientUploadResult.Metadata?.Size != null ? fileTransferClientUploadResult.Metadata.Size.ToString() : "NULL")
                },
                "UploadAsync ContentDispositionHeaderValue");
        }

        /// <summary>
        /// Runs one client call and converts its two known failure types; any other exception
        /// propagates unchanged.
        /// </summary>
        private static async Task<T> CallWithErrorHandlingAsync<T>(Func<Task<T>> action)
        {
            try
            {
                return await action.Invoke();
            }
            catch(FileTransferClientException exception)
            {
                // Client transfer failures become a CommonExpectedException with the default
                // Reason value, keeping the message and the original exception as its inner
                // exception.
                throw new CommonExpectedException(default(CommonExpectedException.Reason), exception.Message, exception);
            }
            catch (ServiceApiException exception)
            {
                // Service errors become an HttpExpectedException carrying the status code, request
                // URI, response text, service name and internal error code. If the response has no
                // request message, both URI arguments are null.
                throw HttpExpectedException.CreateResponseException(
                    exception.Response.StatusCode, exception.Response.RequestMessage?.RequestUri.ToString(), exception.Response.ToString(),
                    exception.ServiceName, exception.Response.RequestMessage?.RequestUri, exception.InternalErrorCode, exception);
            }
        }
    }
}
