/*
 * Downloads an object in ranged chunks. It asks the storage service for a signed download URL and
 * size, reads byte ranges from that URL into the destination through a SHA1 hashing stream, and
 * finally checks the total length and hash against headers from the first part. The signed URL
 * comes from a provider that the internal factory builds around a fetch callback and an expiry
 * parser, so a fresh URL can be obtained. A 403 on a part is treated as an expired URL: the
 * destination, hasher and offset are reset and the download starts again from zero.
 */
using Autodesk.Extensions;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.FileTransfer.Client.OssService.Contracts;
using Autodesk.FileTransfer.Client.OssService.Requests;
using Autodesk.FileTransfer.Client.S3Service;
using Autodesk.FileTransfer.Client.S3Service.Contracts;
using Autodesk.FileTransfer.Client.S3Service.Requests;
using Autodesk.FileTransfer.Client.Source;
using Autodesk.Http.Fluent;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client
{
    internal sealed class DownloadClient : IDownloadClient
    {
        private readonly IClientConfiguration _clientConfiguration;

        private readonly IOssServiceCreator _ossServiceCreator;

        private readonly IS3ServiceCreator _s3ServiceCreator;

        private readonly IFileTransferClientInternalFactory _fileTransferClientInternalFactory;

        private readonly ISignedUrlExpiryCalculator _signedUrlExpiryCalculator;

        internal DownloadClient(IClientConfiguration clientConfiguration,
            IOssServiceCreator ossServiceCreator,
            IS3ServiceCreator s3ServiceCreator,
            ISignedUrlExpiryCalculator signedUrlExpiryCalculator,
            IFileTransferClientInternalFactory fileTransferClientInternalFactory)
        {
            Check.IsNotNull(clientConfiguration, nameof(clientConfiguration));
            Check.IsNotNull(ossServiceCreator, nameof(ossServiceCreator));
            Check.IsNotNull(s3ServiceCreator, nameof(s3ServiceCreator));
            Check.IsNotNull(fileTransferClientInternalFactory, nameof(fileTransferClientInternalFactory));
            Check.IsNotNull(signedUrlExpiryCalculator, nameof(signedUrlExpiryCalculator));

            _clientConfiguration = clientConfiguration;
            _ossServiceCreator = ossServiceCreator;
            _s3ServiceCreator = s3ServiceCreator;
            _fileTransferClientInternalFactory = fileTransferClientInternalFactory;
            _signedUrlExpiryCalculator = signedUrlExpiryCalculator;
        }


        /// <summary>
        /// Accepts only a "complete" or "fallback" status, compared without regard to case; any
        /// other status throws. new Uri throws if the returned string is not an absolute URI.
        /// </summary>
        private async Task<(Uri Uri, long Size)> GetS3DownloadUriAndSize(
            Uri ossUri,
            string requestId,
            CancellationToken ct)
        {
            var ossServiceApi = _ossServiceCreator.CreateOssServiceApi(ossUri, _clientConfiguration);
            var getDownloadUrlRequest = new GetSignedS3DownloadUrlRequest(_clientConfiguration.DownloadConfiguration.Timeout, requestId);
            var response = await ossServiceApi.GetSignedS3DownloadUrl(getDownloadUrlRequest, ct).ConfigureAwait(false);

            string status = response.Body.Status;
            if (!string.Equals(status, "complete", StringComparison.OrdinalIgnoreCase) && !string.Equals(status, "fallback", StringComparison.OrdinalIgnoreCase))
            {
                throw new FileTransferClientException($"Unhandled OSS signeds3download status: \"{status}\"");
            }

            string uriResponse = response.Body.Url;
            long sizeResponse = response.Body.Size;
            var downloadUri = new Uri(uriResponse);

            return (downloadUri, sizeResponse);
        }

        /// <summary>
        /// Buffers the whole part in memory, so each chunk is held once in the MemoryStream and
        /// again in the array that ToArray returns.
        /// </summary>
        private (long Length, byte[] Contents) GetStreamLengthAndContents(Stream stream)
        {
            using var readToEndStream = new MemoryStream();
            stream.CopyTo(readToEndStream);
            byte[] contents = readToEndStream.ToArray();
            long length = readToEndStream.Length;
            return (length, contents);
        }

        private async Task<StreamResponse> DownloadPart(
            Uri s3Uri,
            long readOffset,
            long readBatchSize,
            long totalSize,
            string requestId,
            CancellationToken ct)
        {
            var s3ServiceApi = _s3ServiceCreator.CreateS3ServiceApi(s3Uri, _clientConfiguration);
            // The end offset is inclusive, so a 5 MB batch at offset 0 requests bytes 0 through
            // 5242879.
            var request = new DownloadPartRequest(readOffset, readOffset + readBatchSize - 1, totalSize,
                _clientConfiguration.DownloadConfiguration.Timeout, requestId);
            StreamResponse streamResponse = await s3ServiceApi.DownloadPart(request, ct).ConfigureAwait(false);
            return streamResponse;
        }

        /// <summary>
        /// Bucket and object keys are escaped with Uri.EscapeDataString, so "a b" becomes "a%20b";
        /// the scopes parameter is appended only when scopes is not blank.
        /// </summary>
        public static Uri BuildOssGetS3UrlUri(string storageBase, string storagePath, string bucketKey, string objectKey, string scopes)
        {
            string objectKeyEncoded = Uri.EscapeDataString(objectKey);
            string bucketKeyEncoded = Uri.EscapeDataString(bucketKey);
            string scopesQueryEncoded = string.IsNullOrWhiteSpace(scopes) ? string.Empty : $"&scopes={scopes}";
            string uriString = $"https://{storageBase}/{storagePath}/buckets/{bucketKeyEncoded}/objects/{objectKeyEncoded}/signeds3download?public-resource-fallback=true{scopesQueryEncoded}";
            var uri = new Uri(uriString);
            return uri;
        }

        public async Task<IFileTransferClientDownloadResult> DownloadAsync(
            string bucketKey,
            string objectKey,
            string scopes,
            Stream destination,
            IRequestIdGenerator requestIdGenerator,
            CancellationToken ct = default)
        {
            var ossGetS3UrlUri = BuildOssGetS3UrlUri(_clientConfiguration.StorageBase, _clientConfiguration.StoragePath, bucketKey, objectKey, scopes);

            // Serves as the provider's fetch callback. It ignores the part number, returns a
            // single URL and size, and takes a new "GetDownloadUrl" request id on each call.
            async Task<IReadOnlyList<(Uri Uri, long Size)>> fetchUrls(int partNumber, CancellationToken cancellationToken)
            {
                string requestId = requestIdGenerator.GetRequestId("GetDownloadUrl");
                var (ossSignedUri, size) = await GetS3DownloadUriAndSize(ossGetS3UrlUri, requestId, cancellationToken).ConfigureAwait(false);
                return new[] { (ossSignedUri, size) };
            }

            // Yields null when the calculator cannot read an expiry from the URL.
            DateTimeOffset? tryGetExpiry(Uri uri) => _signedUrlExpiryCalculator.TryGetExpiryFromCloudFront(uri, out var expiry) ? expiry : (DateTimeOffset?)null;

            ISignedUrlProvider signedUrlProvider = _fileTransferClientInternalFactory.CreateSignedUrlProvider(
                _clientConfiguration,
                fetchUrls,
                tryGetExpiry);

            // All chunk data is written through the hasher's Destination, so the SHA1 covers
            // exactly the bytes passed to destination.
            IDownloadStreamHasher downloadStreamHasher = _fileTransferClientInternalFactory.CreateDownloadStreamHasher(destination);
        
            long readOffset = 0L;
            long totalSize = 0L;
            bool hashPartHeaderRead = false;
            // Set only between a 403 restart and the next part that succeeds; a second 403 while
            // it is set skips the restart handler and ends in FileTransferClientException.
            bool restartedWithoutProgress = false;
            ContentDispositionHeaderValue metadata = null;
            ContentRangeHeaderValue expectedRange = null;
            EntityTagHeaderValue expectedSha1Hash = null;

            do
            {
                // Read on every pass, so whatever DownloadConfiguration holds at that moment sets
                // the size of this part.
                var chunkSize = _clientConfiguration.DownloadConfiguration.ChunkSize;

                // Part 1 is always requested because the fetch callback returns only one URL; the
                // provider's size sets totalSize for this pass until the part's Content-Range
                // replaces it.
                Uri ossSignedUri;
                (ossSignedUri, totalSize) = await signedUrlProvider.GetSignedUrlAsync(1, ct).ConfigureAwait(false);

                long remainingSize = (long)(totalSize - readOffset);
                // The last part is usually shorter: with a 12 MB total and 5 MB chunks the batches
                // are 5 MB, 5 MB and 2 MB.
                long readBatchSize = Math.Min(remainingSize, chunkSize);
                try
                {
                    // Download the next part.
                    StreamResponse streamResponse = await DownloadPart(ossSignedUri, readOffset, readBatchSize, totalSize, requestIdGenerator.GetRequestId("DownloadPart"), ct).ConfigureAwait(false);

                    // Read the response headers on first response.
                    if (!hashPartHeaderRead)
                    {
                        // Captured once per attempt, so after a restart these come from the first
                        // part of the new attempt.
                        metadata = streamResponse.ContentDisposition;
                        expectedRange = streamResponse.ContentRange;
                        expectedSha1Hash = streamResponse.ETag;
                        hashPartHeaderRead = true;
                    }

                    // Re-read total size from each part because it can change during downloading in case
                    // access url expired and new one was requested.
                    totalSize = streamResponse.ContentRange.Length!.Value;

                    // Copy the chunk data to destination.
                    (long length, byte[] contents) = GetStreamLengthAndContents(streamResponse.ContentStream);
                    // The hashing stream feeds each block to SHA1 and passes the same bytes on to
                    // destination.
                    await downloadStreamHasher.Destination.WriteAsync(contents, 0, contents.Length, ct).ConfigureAwait(false);

                    // The readOffset now refers to the end of read of the chunk.
                    readOffset += length;
                    // Any part that succeeds clears the flag, so a later 403 can trigger another
                    // restart.
                    restartedWithoutProgress = false;
                }
                catch (S3ServiceApiException s3Exception) when (s3Exception.ErrorCode == 403 && !restartedWithoutProgress)
                {
                    // The presigned url has expired.

                    // Reset the destination since the captured size and hash data is now lost.
                    destination.SetLength(0);

                    // Reset the current in progress hash State.
                    downloadStreamHasher.Dispose();
                    // The old hasher had already hashed bytes that were just truncated, so a new
                    // one starts over on the empty destination.
                    downloadStreamHasher = _fileTransferClientInternalFactory.CreateDownloadStreamHasher(destination);
                    readOffset = 0L;
                    hashPartHeaderRead = false;
                    restartedWithoutProgress = true;

                    // Expire the cached signed urls and fetch a new one.
                    signedUrlProvider.Advance();
                }
                catch (Exception ex)
                {
                    // Any other failure, including a repeated 403 with no progress, is wrapped
                    // here; only the scheme, host and path of the URL go into the message, without
                    // its query string.
                    throw new FileTransferClientException($"Download of file failed. Url: {ossSignedUri.GetLeftPart(UriPartial.Path)}. {ex.Message}");
                }
            } while (readOffset < totalSize);

            // Sanity check the file size we read matches the file size in response headers.
            long finalStreamSize = readOffset;
            // Compares the length reported by the first part of the final attempt with the bytes
            // actually written; a null range also fails this check.
            if (expectedRange?.Length != finalStreamSize)
            {
                throw new FileTransferClientException($"Downloaded file size {finalStreamSize} does not match file size {expectedRange?.Length} in response header");
            }

            // Check that calculated SHA1 hash for downloaded file matches the one in response headers.
            string hash = downloadStreamHasher.ValidateHash();
            // Skipped when the first part carried no ETag; the quotes around the tag are stripped
            // and the hex digests are compared without regard to case.
            if (expectedSha1Hash?.Tag != null && !string.Equals(hash, expectedSha1Hash.Tag.Trim('"'), StringComparison.OrdinalIgnoreCase))
            {
                throw new FileTransferClientException($"Download of file failed. Checksum calculation: SHA1: {hash}. Response header: {expectedSha1Hash.Tag.Trim('"')}");
            }

            // The hash returned is the lowercase hex SHA1 of every byte written in the final
            // attempt.
            return new FileTransferClientDownloadResult(metadata, hash);
        }
    }
}
