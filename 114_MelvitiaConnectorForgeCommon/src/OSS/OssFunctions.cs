/*
 * Builds delegates that upload, download and delete objects in OSS storage through the
 * Autodesk.Data OSS client. Each delegate call creates a fresh request ID and OssParamInfo, then
 * fills a parameter object in layers. BuildBaseParam sets the headers, authentication, bucket,
 * timeout and endpoint; BuildTransferParam adds progress handling, the key and chunking; the
 * upload or download builder then opens the file stream. The endpoint info is a static cache
 * shared by all callers and is filled by InitOssEndPointInfo, which the upload and download
 * getters call first. The deleter does not call it, so a delete made before any initialisation
 * throws InvalidOperationException.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Net;
using System.Threading;
using Autodesk.Common.Logging;
using Autodesk.Data;
using Autodesk.Data.Model;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DM.Wip;
using Autodesk.Model.Results;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Exceptions;
using Melvitia.Connector.Forge.Common.Settings;
using Microsoft.Win32;
using Newtonsoft.Json;
using Logging = Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging;
using ServiceNames = Autodesk.DM.Wip.Operations.ServiceNames;

namespace Melvitia.Connector.Forge.Common.OSS
{
    public class OssFunctions
    {
        /// <summary>
        /// Holds the endpoint from the first settings passed to InitOssEndPointInfo; later settings
        /// with another environment do not replace it.
        /// </summary>
        private static OSSEndpointInfo? _ossEndpointInfo;

        private static OSSEndpointInfo OssEndpointInfo =>
            _ossEndpointInfo ?? throw new InvalidOperationException(
                $"{nameof(OssEndpointInfo)} used before {nameof(InitOssEndPointInfo)} was called");

        /// <summary>
        /// The endpoint cache is filled before the delegate is returned, so BuildBaseParam inside
        /// the delegate can read it.
        /// </summary>
        internal static OSSFunctionDelegate GetUploaderFn(IServerSettings settings, IWipConnection wipCon,
            CancellationToken cancellationToken)
        {
            InitOssEndPointInfo(settings);
            return OssSdkUploader(settings, wipCon, cancellationToken);
        }

        private static OSSFunctionDelegate OssSdkUploader(IServerSettings settings, IWipConnection wipCon,
            CancellationToken cancellationToken)
        {
            // The delegate captures the settings, the connection and the token; each call gets its
            // own request ID, made of the connection's prefix followed by a new hyphenated Guid.
            return (bucket, objectId, filepath, acmns) =>
            {
                string requestId = string.Format(CultureInfo.InvariantCulture, "{0}{1}", wipCon.RequestIdPrefix, Guid.NewGuid());
                var ossParam = new OssParamInfo(settings, wipCon, bucket, objectId, filepath, acmns);

                OssSdkUploadEntireObject(ossParam, requestId, cancellationToken);
            };
        }

        [SuppressMessage("Critical Code Smell", "S3776:Refactor this method to reduce its Cognitive Complexity from 17 to the 15 allowed.", Justification = "Low value to refactor")]
        private static void OssSdkUploadEntireObject(OssParamInfo ossParam, string requestId, CancellationToken cancellationToken)
        {
            // BuildUploadParam opens the file for reading with FileShare.ReadWrite, so another
            // process may keep writing it during the upload; the stream is closed once Upload
            // returns or throws.
            UploadParameter uParam = new UploadParameter();
            BuildUploadParam(ossParam, uParam, requestId, cancellationToken);

            string fileExtension = Path.GetExtension(ossParam.Filepath);
            string contentType = "application/octet-stream";

            try
            {
                // Reads the extension's Content Type under HKEY_CLASSES_ROOT, e.g. ".txt"
                // registered as text/plain is sent as text/plain; a missing key or value keeps
                // application/octet-stream.
                if (Registry.ClassesRoot.OpenSubKey(fileExtension)?.GetValue("Content Type") is var mime && mime != null)
                {
                    contentType = mime.ToString();
                }
            }
            catch (Exception)
            {
                // When an invalid registry get value is called, the framework explodes (registry value exceeds limit)
                // So we gotta do this. Just ignore this error It will be ok.
            }

            uParam.ContentType = contentType;
            // The upload parameter takes a CancellationTokenSource rather than a token, so a
            // source linked to the caller's token carries cancellation into it.
            var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            uParam.CancellationToken = linkedTokenSource;
            uParam.CreateSignature = false;
            string context = "ObjectId=" + ossParam.ObjectId;
            // The upload runs inside ServiceCallWrapper.Execute, labelled "Upload", with the
            // object ID as context and the same requestId that is sent in the X-Request-ID header.
            ServiceCallWrapper.Execute(new Logger(), "Upload", ServiceNames.Data, null,
                string.Empty, context, requestId, logRequest =>
                {
                    try
                    {
                        var result = Autodesk.Data.OSS.Upload(uParam);
                        logRequest.TryingComplete();
                        // Only 200 counts as success; any other code, including another 2xx such
                        // as 201, goes to ThrowOssException.
                        if (result.Code != (long)HttpStatusCode.OK)
                        {
                            ThrowOssException(result, new Uri(uParam.EndpointAddress));
                        }
                    }
                    finally
                    {
                        // The file stream is closed even when Upload or TryingComplete throws.
                        uParam.IOStreamArray[0].Close();
                    }
                });
        }

        private static void ThrowOssException(Result result, Uri endpoint)
        {
            // This case is raised as ForgeCommonException with the description and skips the HTTP
            // status mapping below.
            if (result.Code == -1)
            {
                // Connection Canceled
                throw new ForgeCommonException(result.Description);
            }

            // Any other code is cast to HttpStatusCode and wrapped with the service name, the
            // endpoint and the description as an inner exception.
            var ex = HttpExpectedException.CreateResponseException((HttpStatusCode)result.Code, null, null,
                "OSS", endpoint, null, new Exception(result.Description));
            ex.InternalErrorCode = ParseInternalErrorCode(result);
            throw ex;
        }

        /// <summary>
        /// Returns the errorCode field when the description is JSON, e.g. {"errorCode":"E1"} yields
        /// "E1". A null description, plain text that fails to parse, or JSON null yields null.
        /// </summary>
        private static string? ParseInternalErrorCode(Result result)
        {
            var description = result.Description;
            if (description == null)
            {
                return null;
            }

            try
            {
                var ossResult = JsonConvert.DeserializeObject<OssResultDescription>(description);
                return ossResult?.ErrorCode;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Bundles the inputs every builder needs for one delegate call; a new one is made per
        /// call, and for deletes Filepath is an empty string.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034", Justification = "Storage class")]
        private sealed class OssParamInfo
        {
            internal IServerSettings Settings { get; set; }

            internal IWipConnection WipConn { get; set; }

            internal string Bucket { get; set; }

            internal string ObjectId { get; set; }

            internal string AcmNamespace { get; set; }

            internal string Filepath { get; set; }

            internal OssParamInfo(IServerSettings settings, IWipConnection wipcon,
                string bucket, string objectId, string filepath, string acmns)
            {
                Settings = settings;
                WipConn = wipcon;
                Bucket = bucket;
                ObjectId = objectId;
                Filepath = filepath;
                AcmNamespace = acmns;
            }
        }

        /// <summary>
        /// Downloads get the transfer settings plus a write stream to the target path; the download
        /// delegate closes that stream in its finally block.
        /// </summary>
        private static void BuildDownloadParam(OssParamInfo ossParam, TransferParameterBase uParam, string requestId, CancellationToken cancellationToken)
        {
            BuildTransferParam(ossParam, uParam, requestId, cancellationToken);

            // Create truncates an existing file, so no old trailing bytes remain after the
            // download.
            var stream = new FileStream(ossParam.Filepath, FileMode.Create, FileAccess.Write);
            uParam.IOStreamArray = new Stream[] { stream };
        }

        private static void BuildUploadParam(OssParamInfo ossParam, TransferParameterBase uParam, string requestId, CancellationToken cancellationToken)
        {
            BuildTransferParam(ossParam, uParam, requestId, cancellationToken);

            // FileMode.Open throws if the file does not exist, before any request is sent.
            var stream = new FileStream(ossParam.Filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            uParam.IOStreamArray = new Stream[] { stream };
        }

        private static void BuildTransferParam(OssParamInfo ossParam, TransferParameterBase uParam, string requestId, CancellationToken cancellationToken)
        {
            BuildBaseParam(ossParam, uParam, requestId);

            // Throwing from the progress handler is how cancellation reaches a running transfer;
            // each progress report also logs the percentage at debug level.
            uParam.OnProgress += (_, e) =>
            {
                cancellationToken.ThrowIfCancellationRequested();
                Logging.Logger?.Log(LogType.Debug, "{FileName} Progress {Progress}%", ossParam.Filepath, e.Progress);
            };
            // The transfer parameters take an array holding the single key, while the delete
            // parameter takes a plain string.
            uParam.ObjectKey = new[] { ossParam.ObjectId };
            // Downloads reuse these upload-named retry, thread and chunk-size settings.
            uParam.MaximumAttempts = ossParam.Settings.MaxUploadRetry;
            uParam.ThreadCount = ossParam.Settings.OssThreads;
            uParam.ChunkSize = ossParam.Settings.UploadChunkSizeBytes;
        }

        private static void BuildBaseParam(OssParamInfo ossParam, ParameterBase uParam, string requestId)
        {
            // The namespace header is left out for a null or empty namespace, while the
            // check-groups header is always added.
            if (!string.IsNullOrEmpty(ossParam.AcmNamespace))
            {
                uParam.OSSHeaders.Add("x-ads-acm-namespace", ossParam.AcmNamespace);
            }

            uParam.OSSHeaders.Add("x-ads-acm-check-groups", "true");

            uParam.AuthenticationFunction = GetAuthenticationFunc(ossParam.WipConn);
            uParam.BucketName = ossParam.Bucket;
            // Converts seconds to milliseconds, e.g. 300 s gives 300000 ms; values above
            // int.MaxValue ms, about 24.8 days, do not fit the int.
            uParam.ConnectionTimeoutInMs = (int)TimeSpan.FromSeconds(ossParam.Settings.MaxUploadTimeoutSeconds).TotalMilliseconds;

            if (!string.IsNullOrWhiteSpace(requestId))
            {
                uParam.OSSHeaders.Add("X-Request-ID", requestId);
            }

            uParam.OSSEndpointInfo = OssEndpointInfo;
            if (uParam.OSSEndpointInfo == null)
            {
                throw new ForgeCommonException("OSS End point not supported for this environment " + ossParam.Settings.Environment);
            }
        }

        private static Func<string> GetAuthenticationFunc(IWipConnection wipCon)
        {
            // The SDK calls this function to get the token as a JSON token-response body; each
            // call fetches the bearer token again with GetBearerToken(true).
            return () =>
            {
                string responseString = "{\"token_type\":\"Bearer\",\"expires_in\":7199,\"access_token\":\"" +
                                        wipCon.GetBearerToken(true) + "\"}\r\n";
                return responseString;
            };
        }

        internal static OSSFunctionDelegate GetDownloaderFn(IServerSettings _settings, IWipConnection wipCon,
            CancellationToken cancellationToken)
        {
            InitOssEndPointInfo(_settings);

            // API versions v1 and v2 get the real downloader. Any other version gets a delegate
            // that throws ForgeCommonException when it is invoked, not when it is created.
            if (OssEndpointInfo.APIVersion == "v1" || OssEndpointInfo.APIVersion == "v2")
                return OssSdkDownloader(_settings, wipCon, cancellationToken);

            return (bucket, objectId, fileStream, acmns) =>
            {
                throw new ForgeCommonException("Not implemented .");
            };
        }

        public static void InitOssEndPointInfo(IServerSettings _settings)
        {
            // Only the first call does any work; later calls with different settings keep the
            // first endpoint.
            if (_ossEndpointInfo == null)
                _ossEndpointInfo = GetEndpointInfo(_settings);
        }

        private static OSSFunctionDelegate OssSdkDownloader(IServerSettings _settings, IWipConnection wipCon,
            CancellationToken cancellationToken)
        {
            return (bucket, objectId, filepath, acmns) =>
            {
                var dParam = new DownloadParameter();

                string requestId = string.Format(CultureInfo.InvariantCulture, "{0}{1}", wipCon.RequestIdPrefix, Guid.NewGuid());
                var ossParam = new OssParamInfo(_settings, wipCon, bucket, objectId, filepath, acmns);

                BuildDownloadParam(ossParam, dParam, requestId, cancellationToken);

                // The log context repeats the transfer settings that BuildTransferParam applied to
                // this download.
                string context = string.Format("Downloading {0}, OSS Threads: {1}, Chunk Size:{2}, Retry Count:{3}, Timeout:{4}", objectId, _settings.OssThreads, _settings.UploadChunkSizeBytes, _settings.MaxUploadRetry, _settings.MaxUploadTimeoutSeconds);
                ServiceCallWrapper.Execute(new Logger(), "DownloadMT", ServiceNames.Data, null,
                    string.Empty, context, requestId, logRequest =>
                    {
                        try
                        {
                            var result = Autodesk.Data.OSS.DownloadMT(dParam);
                            logRequest.TryingComplete();
                            if (result.Code != (long)HttpStatusCode.OK)
                            {
                                ThrowOssException(result, new Uri(dParam.EndpointAddress));
                            }
                        }
                        finally
                        {
                            // The write stream is closed even when DownloadMT or the status check
                            // throws, so the file handle is always released.
                            dParam.IOStreamArray[0].Close();
                        }
                    });
            };
        }

        /// <summary>
        /// Deletes use only the base parameters: no progress handler, retry count, chunk size or
        /// file stream. The call is not wrapped in ServiceCallWrapper, and a non-200 result raises
        /// DeleteFailedException carrying the code instead of going through ThrowOssException.
        /// </summary>
        internal static OSSDeleteFunctionDelegate GetOssDeleter(IWipConnection wipCon, IServerSettings settings)
        {
            return (bucket, objectId, acmns) =>
            {
                var dParam = new DeleteObjectParameter();

                string requestId = string.Format(CultureInfo.InvariantCulture, "{0}{1}", wipCon.RequestIdPrefix, Guid.NewGuid());
                var ossParam = new OssParamInfo(settings, wipCon, bucket, objectId, "", acmns);

                BuildBaseParam(ossParam, dParam, requestId);

                dParam.ObjectKey = objectId;

                var result = Autodesk.Data.OSS.DeleteObject(dParam);
                if (result.Code != (long)HttpStatusCode.OK)
                {
                    throw new DeleteFailedException($"Delete failed with response code: {result.Code}");
                }
            };
        }

        internal static OSSEndpointInfo GetEndpointInfo(IServerSettings settings)
        {
            ServerSettings.ServerEnvironment serverEnv = settings.Environment;
            string ossServerUri = settings.OssUri;

            // Production maps to Endpoint.Production, and Staging and Development both map to
            // Endpoint.Staging. A configured OssUri replaces the default CDE endpoint in every
            // case, and any other environment value throws.
            var endpointInfo = serverEnv switch
            {
                ServerSettings.ServerEnvironment.Production => new OSSEndpointInfo(Endpoint.Production)
                {
                    CDEEndpoint = string.IsNullOrEmpty(ossServerUri)
                        ? "http://cde-stg.api.autodesk.com"
                        : ossServerUri,
                },
                ServerSettings.ServerEnvironment.Staging or ServerSettings.ServerEnvironment.Development => new OSSEndpointInfo(Endpoint.Staging)
                {
                    CDEEndpoint = string.IsNullOrEmpty(ossServerUri)
                        ? "http://cde-stg.api.autodesk.com"
                        : ossServerUri,
                },
                _ => throw new InvalidOperationException("Unknown environment during GetEndpointInfo")
            };

            return endpointInfo;
        }

        /// <summary>
        /// Gives the shape of a JSON error description; only ErrorCode is read, by
        /// ParseInternalErrorCode.
        /// </summary>
        private class OssResultDescription
        {
            [JsonProperty("errorCode")] public string ErrorCode { get; set; }

            [JsonProperty("userMessage")] public string UserMessage { get; set; }

            [JsonProperty("developerMessage")] public string DeveloperMessage { get; set; }

            [JsonProperty("more info")] public string MoreInfo { get; set; }
        }

        /// <summary>
        /// The delete delegate takes the bucket, the object key and the namespace. The transfer
        /// delegate also takes a local file path, which is read for uploads and created or
        /// overwritten for downloads.
        /// </summary>
        public delegate void OSSDeleteFunctionDelegate(string bucket, string objectId, string acmNamesapce);

        public delegate void OSSFunctionDelegate(string bucket, string objectId, string filepath, string acmNamespace);
    }
}
