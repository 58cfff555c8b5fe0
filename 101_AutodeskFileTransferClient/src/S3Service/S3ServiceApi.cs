using Autodesk.Http;
using Autodesk.Http.Fluent;
using Autodesk.Http.Fluent.Implementation;
using Autodesk.FileTransfer.Client.S3Service.Requests;
using Autodesk.FileTransfer.Client.S3Service.Responses;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;

namespace Autodesk.FileTransfer.Client.S3Service
{
	/// <summary>
	/// Thin wrapper over the REST client for ranged downloads and part uploads. It turns timeouts
	/// into S3ServiceApiException.
	/// </summary>
	internal class S3ServiceApi : IS3ServiceApi
	{
		private readonly IFluentRestClient _client;

		public S3ServiceApi(IFluentRestClient client)
		{
			_client = client;
		}

		public async Task<StreamResponse> DownloadPart(DownloadPartRequest request, CancellationToken cancellationToken = default)
		{
			IInvoke downloadRequest = _client.BuildRequest("DownloadPart")
				.GET
				.SendingNoBody
				.WithHeader("x-request-id", request.RequestId)
				.WithRequestTimeout(request.Timeout)
				.WithExceptionOnFailure(new S3ServiceApiExceptionMarshaller());

			// A total size of 0 means it is unknown, so the whole object is requested without a
			// Range header.
			if (request.TotalSize != 0)
			{
				// Only add the header if we know the total size
				downloadRequest = downloadRequest.WithHeader("Range", $"bytes={request.StartingByte}-{request.EndingByte}");
			}
			StreamResponse response = await this.TryWithExceptionHandling(
				task: () => downloadRequest.GetResponseAsStreamAsync(new StreamResponseMarshaller(), cancellationToken),
				requestType: HttpMethod.Get
			).ConfigureAwait(continueOnCapturedContext: false);

			return response;
		}

		/// <summary>
		/// A connection failure whose inner exception is exactly IOException is retried once. A
		/// second failure, or any other HttpRequestException, propagates.
		/// </summary>
		public async Task<EmptyResponse> UploadPart(UploadPartRequest request, CancellationToken cancellationToken = default)
		{
			// Global exception intended for SocketException (wrapped w/ HttpRequestException)
			Exception originalException = null;

			while (true)
			{
				// The request is rebuilt on every attempt, so the stream delegate is called again
				// for the retry.
				try
				{
					// For asynchronous requests streams are to be created via function delegates
					// So that memory is not prematurely allocated upon task scheduling
					IInvoke uploadRequest = _client.BuildRequest("UploadPart")
					.PUT
					.SendingStreamBody(request.StreamGetter)
					.WithHeader("x-request-id", request.RequestId)
					.WithRequestTimeout(request.Timeout)
					.WithExceptionOnFailure(new S3ServiceApiExceptionMarshaller());

					EmptyResponse response = await this.TryWithExceptionHandling(
						task: () => uploadRequest.SendAsync(cancellationToken),
						requestType: HttpMethod.Put
					).ConfigureAwait(continueOnCapturedContext: false);

					return response; // Return as soon as possible
				}
				catch (HttpRequestException e)
				{
					// We might get an IOException connecting to the storage service wrapped in an HttpRequestException,
					// in which case the request is retried once
					if (originalException != null)
					{
						// If the exception was thrown twice then propagate it on
						throw;
					}

					var iOException = e.InnerException;

					// The type must match exactly, so subclasses of IOException are not retried.
					if (iOException != null && iOException.GetType().Equals(typeof(System.IO.IOException)))
					{
						originalException = e;
						continue;
					}
					throw;
				}
			}
		}

		/// <summary>
		/// A TimeoutException becomes a 408 S3ServiceApiException with a synthetic request for the
		/// client host, so callers handle a single exception type.
		/// </summary>
		private async Task<T> TryWithExceptionHandling<T>(Func<Task<T>> task, HttpMethod requestType)
		{
			try
			{
				return await task.Invoke().ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (TimeoutException)
			{
				var res = new HttpResponseMessage(System.Net.HttpStatusCode.RequestTimeout);
				var uri = new UriStringBuilder(_client.Options.Host).ToUri();
				var req = new HttpRequestMessage(requestType, uri);
				res.RequestMessage = req;
				var exception = new S3ServiceApiException($"{requestType} - S3 timeout", res);
				throw exception;
			}
		}
	}
}
