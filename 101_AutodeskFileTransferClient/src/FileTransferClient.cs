/*
 * Public entry point for downloads, uploads, object details and the maximum upload size. Each call
 * builds a new operation client from the internal factory with the stored configuration. Transfer
 * and details calls also get a request id generator made from the caller's prefix and run through
 * HandleExceptionsAsync. Overloads without scopes forward an empty string.
 */
using Autodesk.Extensions;
using Autodesk.FileTransfer.Client.Contracts;
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Http.CircuitBreaker;

namespace Autodesk.FileTransfer.Client
{
    internal sealed class FileTransferClient : IFileTransferClient
    {
        private readonly IFileTransferClientInternalFactory _internalFactory;

        private readonly IClientConfiguration _clientConfiguration;

        public FileTransferClient(IClientConfiguration clientConfiguration, IFileTransferClientInternalFactory internalFactory)
        {
            Check.IsNotNull(clientConfiguration, nameof(clientConfiguration));
            Check.IsNotNull(internalFactory, nameof(internalFactory));
            _clientConfiguration = clientConfiguration;
            _internalFactory = internalFactory;
        }

        /// <summary>
        /// destination receives the bytes through a hashing stream and may be truncated to zero if
        /// the download restarts.
        /// </summary>
        public async Task<IFileTransferClientDownloadResult> DownloadFileAsync(string bucketKey, string objectKey, string scopes, Stream destination, string requestIdPrefix, CancellationToken ct = default)
        {
            // Create the client from above internal factory. Everything is shared.
            IDownloadClient downloadClient = _internalFactory.CreateDownloadClient(_clientConfiguration);
            // The lambda defers the call, so exceptions thrown before the task starts and
            // exceptions from the awaited task both reach the handler.
            var requestIdGenerator = new RequestIdGenerator(requestIdPrefix);

            // Call the asynchronous operation from the low-level downloadClient.
            return await this.HandleExceptionsAsync(() => downloadClient.DownloadAsync(bucketKey, objectKey, scopes, destination, requestIdGenerator, ct)).ConfigureAwait(false);

        }

        public async Task<IFileTransferClientDownloadResult> DownloadFileAsync(string bucketKey, string objectKey, Stream destination, string requestIdPrefix, CancellationToken ct = default)
        {
            // An empty scopes string makes the download client leave the scopes parameter out of
            // the request URL.
            return await DownloadFileAsync(bucketKey, objectKey, string.Empty, destination, requestIdPrefix, ct);
        }

        public async Task<IFileTransferClientUploadResult> UploadFileAsync(string bucketKey, string objectKey, string scopes, string path, string requestIdPrefix, CancellationToken ct = default)
        {
            // Create the client from above internal factory. Everything is shared.
            IUploadClient uploadClient = _internalFactory.CreateUploadClient(_clientConfiguration);
            var requestIdGenerator = new RequestIdGenerator(requestIdPrefix);

            // Call the asynchronous operation from the low-level uploadClient.
            return await this.HandleExceptionsAsync(() => uploadClient.UploadAsync(bucketKey, objectKey, scopes, path, requestIdGenerator, ct)).ConfigureAwait(false);
        }

        public async Task<IFileTransferClientUploadResult> UploadFileAsync(string bucketKey, string objectKey, string path, string requestIdPrefix, CancellationToken ct = default)
        {
            // Forwards with empty scopes, in the same way as the download overload.
            return await UploadFileAsync(bucketKey, objectKey, string.Empty, path, requestIdPrefix, ct);
        }

        public async Task<IFileTransferClientObjectDetailsResult> GetObjectDetailsAsync(string bucketKey, string objectKey, string scopes, string requestIdPrefix, CancellationToken ct = default)
        {
            // Create the client from above internal factory. Everything is shared.
            IInfoClient infoClient = _internalFactory.CreateInfoClient(_clientConfiguration);
            var requestIdGenerator = new RequestIdGenerator(requestIdPrefix);
            // Call the asynchronous operation from the low-level infoClient.
            return await this.HandleExceptionsAsync(() => infoClient.GetObjectDetailsAsync(bucketKey, objectKey, scopes, requestIdGenerator, ct)).ConfigureAwait(false);

        }

        public async Task<IFileTransferClientObjectDetailsResult> GetObjectDetailsAsync(string bucketKey, string objectKey, string requestIdPrefix, CancellationToken ct = default)
        {
            return await GetObjectDetailsAsync(bucketKey, objectKey, string.Empty, requestIdPrefix, ct);
        }

        /// <summary>
        /// Unwraps RetryAfterBrokenCircuitException: when it has an inner exception, that exception
        /// is rethrown with its own stack trace; otherwise the circuit exception itself is
        /// rethrown. Other exceptions pass through unchanged.
        /// </summary>
        private async Task<T> HandleExceptionsAsync<T>(Func<Task<T>> action)
        {
            try
            {
                return await action().ConfigureAwait(false);
            }
            catch (RetryAfterBrokenCircuitException retryAfterBrokenCircuitException)
            {
                // ExceptionDispatchInfo.Throw does not return, so the throw below runs only when
                // there is no inner exception.
                if (retryAfterBrokenCircuitException.InnerException != null)
                {
                    // Rethrow the inner exception preserving the original stacktrace.
                    ExceptionDispatchInfo.Capture(retryAfterBrokenCircuitException.InnerException).Throw();
                }
                // Rethrow only the RetryAfterBrokenCircuitException preserving the original stacktrace.
                throw;
            }
        }

        /// <summary>
        /// This call does not go through HandleExceptionsAsync, so a circuit breaker exception
        /// reaches the caller as thrown.
        /// </summary>
        public async Task<long> GetMaxFileSizeForUploadAsync()
        {
           IUploadClient  uploadClient = _internalFactory.CreateUploadClient(_clientConfiguration);
            return await uploadClient.GetMaxFileSizeForUploadAsync(); 
        }
    }
}
