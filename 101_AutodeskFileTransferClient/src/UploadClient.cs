using Autodesk.Extensions;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.FileTransfer.Client.OssService;
using Autodesk.FileTransfer.Client.OssService.Contracts;
using Autodesk.FileTransfer.Client.OssService.Requests;
using Autodesk.FileTransfer.Client.OssService.Responses;
using Autodesk.FileTransfer.Client.S3Service;
using Autodesk.FileTransfer.Client.S3Service.Contracts;
using Autodesk.FileTransfer.Client.S3Service.Requests;
using Autodesk.Http.Fluent;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client
{
	/// <summary>
	/// Uploads a file in chunks to pre-signed S3 part URLs, then completes the upload through the
	/// object store.
	/// </summary>
	internal sealed class UploadClient : IUploadClient
	{
		private readonly IClientConfiguration _clientConfiguration;
		private readonly IOssServiceCreator _ossServiceCreator;
		private readonly IS3ServiceCreator _s3ServiceCreator;
		private readonly IFileTransferClientInternalFactory _fileTransferClientInternalFactory;
		private readonly ISignedUrlExpiryCalculator _signedUrlExpiryCalculator;

		// We only fetch SignedUrls from the OSS service using batches of 25.  So we have
		// to remember the number of batches remaining to write.
		private const int WriteBatchesPerCall = 25;

		// We cannot upload more than this number of batches / chunks
		private const long MaxS3Chunks = 10000;

		internal UploadClient(
			IClientConfiguration clientConfiguration,
			IOssServiceCreator ossServiceCreator,
			IS3ServiceCreator s3ServiceCreator,
			ISignedUrlExpiryCalculator signedUrlExpiryCalculator,
			IFileTransferClientInternalFactory fileTransferClientInternalFactory
		)
		{
			Check.IsNotNull(clientConfiguration, nameof(clientConfiguration));
			Check.IsNotNull(ossServiceCreator, nameof(ossServiceCreator));
			Check.IsNotNull(s3ServiceCreator, nameof(s3ServiceCreator));
			Check.IsNotNull(signedUrlExpiryCalculator, nameof(signedUrlExpiryCalculator));
			Check.IsNotNull(fileTransferClientInternalFactory, nameof(fileTransferClientInternalFactory));

			_clientConfiguration = clientConfiguration;
			_ossServiceCreator = ossServiceCreator;
			_s3ServiceCreator = s3ServiceCreator;
			_signedUrlExpiryCalculator = signedUrlExpiryCalculator;
			_fileTransferClientInternalFactory = fileTransferClientInternalFactory;
		}

		/// <summary>
		/// Returns up to numParts URLs starting at firstPart, together with the upload key that
		/// later fetches and the completion call must send back.
		/// </summary>
		private async Task<(List<string>, string)> GetS3UploadUrls(
			Uri ossSignedS3UploadUri,
			long numParts,
			int firstPart,
			string previousUploadKey,
			string requestId,
			CancellationToken ct)
		{
			IOssServiceApi ossServiceApi = _ossServiceCreator.CreateOssServiceApi(
				ossSignedS3UploadUri,
				_clientConfiguration);

			var ossSignedS3UploadUrisRequest = new GetSignedS3UploadUrlsRequest(
				numParts: numParts,
				firstPart: firstPart,
				uploadKey: previousUploadKey,
				timeout: _clientConfiguration.UploadConfiguration.Timeout,
				requestId: requestId);

			var response = await ossServiceApi.GetSignedS3UploadUrls(ossSignedS3UploadUrisRequest, ct)
				.ConfigureAwait(continueOnCapturedContext: false);

			var ossObjectDetailsResponse = response.Body;
			List<string> urls = ossObjectDetailsResponse.Urls;
			string uploadKey = ossObjectDetailsResponse.UploadKey;
			return (urls, uploadKey);
		}

		/// <summary>
		/// Completes the multipart upload. The size is the whole file length, not the size of one
		/// chunk.
		/// </summary>
		private async Task<PostSignedS3UploadUrlsResponse> PostS3UploadUrls(
			Uri ossPostSignedS3UploadUri,
			string uploadKey,
			long size,
			string requestId,
			CancellationToken ct)
		{
			IOssServiceApi ossServiceApi = _ossServiceCreator.CreateOssServiceApi(
				ossPostSignedS3UploadUri,
				_clientConfiguration);

			var ossSignedS3UploadUrisRequest = new PostSignedS3UploadUrlsRequest(
				uploadKey: uploadKey,
				size: size,
				timeout: _clientConfiguration.UploadConfiguration.Timeout,
				requestId: requestId);

			var response = await ossServiceApi.PostSignedS3UploadUrls(ossSignedS3UploadUrisRequest, ct)
				.ConfigureAwait(continueOnCapturedContext: false);

			return response.Body;
		}

		/// <summary>
		/// The stream is produced by a delegate, so each attempt, including retries, gets a fresh
		/// stream positioned at the start.
		/// </summary>
		private async Task<EmptyResponse> MakeS3UploadRequest(string url, Func<Stream> streamGetter, string requestId, CancellationToken ct)
		{
			var s3Uri = new Uri(url);
			var s3ServiceApi = _s3ServiceCreator.CreateS3ServiceApi(s3Uri, _clientConfiguration);
			var uploadPartRequest = new UploadPartRequest(streamGetter, _clientConfiguration.UploadConfiguration.Timeout, requestId);
			var response = await s3ServiceApi.UploadPart(uploadPartRequest, ct).ConfigureAwait(false);
			return response;
		}

		/// <summary>
		/// Same escaping rules as the details endpoint, but this one targets the signeds3upload
		/// resource.
		/// </summary>
		public static Uri BuildOssEndPoint(
	string storageBase,
	string storagePath,
	string bucketKey,
	string objectKey,
	string scopes)
		{
			string objectKeyEscaped = Uri.EscapeDataString(objectKey);
			string bucketKeyEscaped = Uri.EscapeDataString(bucketKey);
			string scopeParam = string.IsNullOrWhiteSpace(scopes) ? string.Empty : $"?scopes={scopes}";

			return new Uri($"https://{storageBase}/{storagePath}/buckets/{bucketKeyEscaped}/objects/{objectKeyEscaped}/signeds3upload{scopeParam}");
		}

		public async Task<IFileTransferClientUploadResult> UploadAsync(string bucketKey, string objectKey, string scopes, string path,
			IRequestIdGenerator requestIdGenerator, CancellationToken ct = default)
		{
			CommonUtils.ValidateScopes(scopes);
			var ossEndPoint = BuildOssEndPoint(
				storageBase: _clientConfiguration.StorageBase,
				storagePath: _clientConfiguration.StoragePath,
				bucketKey: bucketKey,
				objectKey: objectKey,
				scopes: scopes);

			// Part numbers start at 1 and go up by one only after a part has been uploaded.
			int firstPart = 1;  // 1-based

			var fileInfo = new FileInfo(path);
			// Refresh makes the length current if the file changed since the path was given.
			fileInfo.Refresh();

			// REMAINING batches to write to archive
			long batchesRemaining =
				(fileInfo.Length + _clientConfiguration.UploadConfiguration.ChunkSize - 1) /
				_clientConfiguration.UploadConfiguration.ChunkSize;
			// An empty file still uploads one empty part, so the upload can be completed. Example:
			// with a ChunkSize of 5 MiB, a 12 MiB file needs 3 parts and a 0-byte file needs 1
			// part.
			batchesRemaining = Math.Max(1, batchesRemaining);

			// The chunk limit is checked before the file is opened or any URL is fetched.
			if (batchesRemaining > MaxS3Chunks)
			{
				long maxFileSize = MaxS3Chunks * _clientConfiguration.UploadConfiguration.ChunkSize;
				throw new FileTransferClientException($"File size exceeds the maximum transferrable file size of {maxFileSize}.");
			}

			// Starts empty. The first URL fetch returns the key, and the completion call later
			// uses the latest one.
			string uploadKey = "";

			// One buffer is reused for every part. This only works because each part finishes
			// uploading before the next read.
			var writeBuf = new byte[_clientConfiguration.UploadConfiguration.ChunkSize];
			var stream = File.OpenRead(fileInfo.FullName);
			using (stream)
			{
				var urlProvider = _fileTransferClientInternalFactory.CreateSignedUrlProvider(
					_clientConfiguration,
					// Callback to fetch from OSS with partNumber starting from 1 (or remaining)
					async (partNumberToFetch, cancellationToken) =>
					{
						// Asks for at most 25 URLs and never more than the parts still left.
						// batchesRemaining is captured, so the count follows the loop's progress.
						var count = Math.Min(batchesRemaining, WriteBatchesPerCall); // original fetches avoid crossing EOF
						var requestId = requestIdGenerator.GetRequestId(RequestIdGenerator.GET_UPLOAD_URLS_SUFFIX);
						var (urls, returnedKey) = await GetS3UploadUrls(ossEndPoint, count, partNumberToFetch, uploadKey, requestId, cancellationToken)
										.ConfigureAwait(false);

						// Stored so that later fetches and the completion call continue the same
						// upload.
						uploadKey = returnedKey;

						// Adapt to (Uri, size) — size unknown here
						return urls.ConvertAll(u => (Url: new Uri(u), Size: -1L));
					},
					// End Call back to fetch from OSS with partNumber starting from 1 (or remaining)

					// expiry derivation
					// If OSS returns a SignedUrl, whatever it may be, hit this to parse the expiry of the URL
					// Currently we just check for AWS "date+expires" (SigV4).
					// IF we receive cloudfront, CDN expiry, or otherwise a vendor/format not supported
					// we parse as null expiry.
					url => _signedUrlExpiryCalculator.TryGetExpiryFromSigV4(url, out var expiry) ? expiry : null
				);

				// The loop runs once per part in order, and the file stream is read forward in
				// step with the part number.
				while (batchesRemaining > 0)
				{
					// 1) Read next chunk
					int writeBufSize = await stream.ReadAsync(writeBuf, 0, _clientConfiguration.UploadConfiguration.ChunkSize, ct)
						.ConfigureAwait(false);

					// 2) Get PUT target url for this part from provider
					(Uri partUri, _) = await urlProvider.GetSignedUrlAsync(firstPart, ct).ConfigureAwait(false);

					// 3) Do the PUT with a single 403 → refresh → retry
					var refreshed = false;
					// A 403 refreshes the URL set once and retries the same part with the same
					// buffer. A second 403, or any other error, ends the upload.
					while (true)
					{
						try
						{
							await MakeS3UploadRequest(
								url: partUri.OriginalString,
								streamGetter: () => new MemoryStream(writeBuf, 0, writeBufSize),
								requestId: requestIdGenerator.GetRequestId(RequestIdGenerator.S3_UPLOAD_SUFFIX),
								ct: ct).ConfigureAwait(false);
							break;  // this part is done
						}
						catch (S3ServiceApiException ex) when (ex.Response.StatusCode == HttpStatusCode.Forbidden && !refreshed)
						{
							// Refresh this part’s URL set and retry
							refreshed = true;
							await urlProvider.RefreshUrlsAsync(firstPart, ct).ConfigureAwait(false);
							(partUri, _) = await urlProvider.GetSignedUrlAsync(firstPart, ct).ConfigureAwait(false);
						}
					}

					// 4) Advance to the next window only AFTER success
					urlProvider.Advance();
					// The part number, the remaining count and the provider window move together
					// only after the PUT succeeds.
					firstPart++;
					batchesRemaining--;
				}

				// Completion runs only after every part has been uploaded.
				PostSignedS3UploadUrlsResponse response = await PostS3UploadUrls(
					ossPostSignedS3UploadUri: ossEndPoint,
					uploadKey: uploadKey,
					size: fileInfo.Length,
					requestId: requestIdGenerator.GetRequestId(RequestIdGenerator.POST_UPLOAD_SUFFIX),
					ct: ct
				).ConfigureAwait(continueOnCapturedContext: false);

				// Size comes from the success body, or on failure from the size the service
				// detected. It may be null.
				var header = new ContentDispositionHeaderValue("attachment")
				{
					// Store everything here for human curiosity
					FileNameStar = fileInfo.Name,
					FileName = fileInfo.Name,
					CreationDate = fileInfo.CreationTimeUtc,
					ModificationDate = fileInfo.LastWriteTimeUtc,
					ReadDate = fileInfo.LastAccessTimeUtc,
					Size = response.IsSuccess ? response.SuccessResponse?.Size : response.FailureResponse?.Size?.Detected
				};

				return new FileTransferClientUploadResult(header);
			}
		}

		/// <summary>
		/// Gets the maximum size of a file that is transferrable by the file transfer client
		/// <returns>A task with the file size, which is the maximum transferable file size.</returns>
		/// </summary>
		public Task<long> GetMaxFileSizeForUploadAsync()
		{
			// Example: a ChunkSize of 5 MiB allows 10000 × 5 MiB, about 48.8 GiB.
			return Task.FromResult(_clientConfiguration.UploadConfiguration.ChunkSize * MaxS3Chunks);
		}
	}
}
