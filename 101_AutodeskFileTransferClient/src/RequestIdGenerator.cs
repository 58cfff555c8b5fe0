using System;

namespace Autodesk.FileTransfer.Client
{
	/// <summary>
	/// String for each request to identify the request.
	/// </summary>
	internal class RequestIdGenerator : IRequestIdGenerator
	{
		/// <summary>
		/// Get upload urls.
		/// </summary>
		public const string GET_UPLOAD_URLS_SUFFIX = "GetUploadUrls";

		/// <summary>
		/// Get download urls.
		/// </summary>
		public const string GET_DOWNLOAD_URLS_SUFFIX = "GetDownloadUrl";

		/// <summary>
		/// S3 upload.
		/// </summary>
		public const string S3_UPLOAD_SUFFIX = "S3Upload";

		/// <summary>
		/// S3 download.
		/// </summary>
		public const string S3_DOWNLOAD_SUFFIX = "S3Download";

		/// <summary>
		/// Post upload.
		/// </summary>
		public const string POST_UPLOAD_SUFFIX = "PostUpload";

		/// <summary>
		/// Get object details.
		/// </summary>
		public const string GET_OBJECT_DETAILS = "GetObjectDetails";

		/// <summary>
		/// Gets <see cref="Guid"/>.
		/// </summary>
		public Guid Guid { get; internal set; }

		/// <summary>
		/// The counter is not synchronized, so concurrent callers on one instance can receive the
		/// same number.
		/// </summary>
		private readonly string _requestIdPrefix;
		private int counter = 0;

		/// <summary>
		/// Instantiates RequestIdGenerator.
		/// </summary>
		/// <param name="requestIdPrefix">Request id prefix.</param>
		public RequestIdGenerator(string requestIdPrefix)
		{
			this._requestIdPrefix = requestIdPrefix;
			this.Guid = Guid.NewGuid();
		}

		/// <summary>
		/// Get Request Id
		/// </summary>
		/// <param name="suffix">Suffix for Request Id. See static strings <see cref="RequestIdGenerator"/>, i.e., <see cref="GET_UPLOAD_URLS_SUFFIX"/>.</param>
		/// <returns>Request id.</returns>
		public string GetRequestId(string suffix = null)
		{
			// The format is prefix_guid[_suffix]_counter. Example: prefix "p" with suffix
			// "S3Upload" gives "p_<guid>_S3Upload_0", then "_1" on the next call.
			var requestIdPrefix = $"{_requestIdPrefix}_{Guid}";

			// A null or empty suffix leaves out the suffix segment and its separator.
			if (!string.IsNullOrEmpty(suffix))
			{
				requestIdPrefix += $"_{suffix}";
			}
			// The counter is shared by all suffixes, so numbers increase across every kind of
			// request from this instance.
			return $"{requestIdPrefix}_{counter++}";
		}
	}

	/// <summary>
	/// Request id generator that does not generate.
	/// In use for legacy clients that offers injection of such a thing.
	/// </summary>
	internal class DoNothingRequestIdGenerator : IRequestIdGenerator
	{
		/// <summary>
		/// Always returns an empty string whatever the suffix.
		/// </summary>
		public string GetRequestId(string suffix = null)
		{
			return "";
		}
	}
}
