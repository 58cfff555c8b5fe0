/*
 * Looks up an object's size and SHA-1 through the OSS service. GetObjectDetailsAsync first
 * validates the scopes. It then builds the details URI from the configured storage base and path
 * plus the bucket and object keys. Finally it hands that URI and a generated request id to
 * GetOssObjectDetails, which creates a service API bound to that URI, sends the request with the
 * upload timeout, and returns the response body.
 */
using Autodesk.Extensions;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.FileTransfer.Client.OssService;
using Autodesk.FileTransfer.Client.OssService.Contracts;
using Autodesk.FileTransfer.Client.OssService.Requests;
using Autodesk.FileTransfer.Client.OssService.Responses;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.FileTransfer.Client
{
	internal sealed class InfoClient : IInfoClient
	{
		private readonly IClientConfiguration _clientConfiguration;
		private readonly IOssServiceCreator _ossServiceCreator;

		internal InfoClient(
			IClientConfiguration clientConfiguration,
			IOssServiceCreator ossServiceCreator
		)
		{
			Check.IsNotNull(clientConfiguration, nameof(clientConfiguration));
			Check.IsNotNull(ossServiceCreator, nameof(ossServiceCreator));

			_clientConfiguration = clientConfiguration;
			_ossServiceCreator = ossServiceCreator;
		}

		/// <summary>
		/// A new service API is created on every call because the creator binds it to this exact
		/// URI; the timeout is taken from the upload configuration.
		/// </summary>
		private async Task<GetObjectDetailsResponse> GetOssObjectDetails(
			Uri ossObjectDetailsUri,
			string requestId,
			CancellationToken ct)
		{
			IOssServiceApi ossServiceApi = _ossServiceCreator.CreateOssServiceApi(
				ossObjectDetailsUri,
				_clientConfiguration);

			var ossObjectDetailsRequest = new GetObjectDetailsRequest(
				timeout: _clientConfiguration.UploadConfiguration.Timeout,
				requestId: requestId);

			var response = await ossServiceApi.GetObjectDetails(ossObjectDetailsRequest, ct)
				.ConfigureAwait(continueOnCapturedContext: false);

			return response.Body;
		}

		public async Task<IFileTransferClientObjectDetailsResult> GetObjectDetailsAsync(
			string bucketKey,
			string objectKey,
			string scopes,
			IRequestIdGenerator requestIdGenerator,
			CancellationToken ct = default)
		{
			CommonUtils.ValidateScopes(scopes);

			Uri ossDetailsEndPoint = BuildOssGetObjectDetailsEndPoint(
				_clientConfiguration.StorageBase,
				_clientConfiguration.StoragePath,
				bucketKey,
				objectKey,
				scopes);

			// With RequestIdGenerator the id looks like prefix_guid_GetObjectDetails_n, where n
			// rises per call; DoNothingRequestIdGenerator yields an empty id.
			GetObjectDetailsResponse response =
				await GetOssObjectDetails(ossDetailsEndPoint, requestIdGenerator.GetRequestId(RequestIdGenerator.GET_OBJECT_DETAILS), ct)
					.ConfigureAwait(continueOnCapturedContext: false);

			return new Source.FileTransferGetObjectDetailsResult(response.Size, response.Sha1);
		}

		internal static Uri BuildOssGetObjectDetailsEndPoint(
			string storageBase,
			string storagePath,
			string bucketKey,
			string objectKey,
			string scopes)
		{
			string objectKeyEscaped = Uri.EscapeDataString(objectKey);
			string bucketKeyEscaped = Uri.EscapeDataString(bucketKey);
			string scopeParam = string.IsNullOrWhiteSpace(scopes) ? string.Empty : $"?scopes={scopes}";

			return new Uri($"https://{storageBase}/{storagePath}/buckets/{bucketKeyEscaped}/objects/{objectKeyEscaped}/details{scopeParam}");
		}
	}
}
