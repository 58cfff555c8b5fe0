// Stand-in for the cloud services: the storage behind presigned URLs (part uploads, blob downloads), kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace CloudServices
{
    public sealed class BlobStore
    {
        private readonly CloudServer _server;
        private readonly Dictionary<string, SortedDictionary<int, byte[]>> _uploads = new Dictionary<string, SortedDictionary<int, byte[]>>();
        private readonly Dictionary<string, byte[]> _blobs = new Dictionary<string, byte[]>();

        public BlobStore(CloudServer server)
        {
            _server = server;
        }

        public string NewUpload()
        {
            var id = Guid.NewGuid().ToString("N");
            _uploads[id] = new SortedDictionary<int, byte[]>();
            return id;
        }

        public bool HasUpload(string uploadId) => _uploads.ContainsKey(uploadId);

        /// <summary>Presigned URLs for parts firstPart .. firstPart+count-1 (1-based), valid until expiry.</summary>
        public IList<string> PartUrls(string uploadId, int firstPart, int count, DateTimeOffset expiry)
            => Enumerable.Range(firstPart, count).Select(p => $"{_server.BaseAddress}s3/uploads/{uploadId}/{p}?{SigV4(expiry)}").ToList();

        /// <summary>Signature-v4 style validity: signing time and seconds valid.</summary>
        private static string SigV4(DateTimeOffset expiry)
        {
            var signed = DateTimeOffset.UtcNow;
            var seconds = Math.Max(0, (long)Math.Ceiling((expiry - signed).TotalSeconds));
            return "X-Amz-Date=" + signed.ToString("yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture) + "&X-Amz-Expires=" + seconds.ToString(CultureInfo.InvariantCulture);
        }

        public IReadOnlyList<int> Parts(string uploadId) => _uploads[uploadId].Keys.ToList();

        /// <summary>Joins the parts received in order and keeps them as one blob; the upload is then gone.</summary>
        public string Complete(string uploadId)
        {
            var parts = _uploads[uploadId];
            _uploads.Remove(uploadId);
            var blobId = Guid.NewGuid().ToString("N");
            _blobs[blobId] = parts.Values.SelectMany(p => p).ToArray();
            return blobId;
        }

        public string Put(byte[] content)
        {
            var blobId = Guid.NewGuid().ToString("N");
            _blobs[blobId] = content;
            return blobId;
        }

        public byte[] Get(string blobId) => _blobs.TryGetValue(blobId, out var b) ? b : null;

        public string DownloadUrl(string blobId, DateTimeOffset expiry) => $"{_server.BaseAddress}s3/blobs/{blobId}?Expires={expiry.ToUnixTimeSeconds()}";

        /// <summary>s3/uploads/{uploadId}/{part} (PUT) and s3/blobs/{blobId} (GET, with Range).</summary>
        public Response Handle(Request request)
        {
            var s = request.Segments;
            if (Expired(request))
            {
                return S3Error(HttpStatusCode.Forbidden, "AccessDenied", "Request has expired");
            }

            if (request.Is("PUT", 4) && s[1] == "uploads")
            {
                if (!_uploads.TryGetValue(s[2], out var parts))
                {
                    return S3Error(HttpStatusCode.NotFound, "NoSuchUpload", "The specified upload does not exist.");
                }

                parts[int.Parse(s[3], CultureInfo.InvariantCulture)] = request.Body;
                var response = new Response(HttpStatusCode.OK, null, "application/xml");
                response.Headers["ETag"] = "\"" + BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(request.Body)).Replace("-", "").ToLowerInvariant() + "\"";
                return response;
            }

            if (request.Is("GET", 3) && s[1] == "blobs")
            {
                var blob = Get(s[2]);
                if (blob == null)
                {
                    return S3Error(HttpStatusCode.NotFound, "NoSuchKey", "The specified key does not exist.");
                }

                return Content(blob, request.Headers["Range"]);
            }

            return S3Error(HttpStatusCode.NotFound, "NoSuchKey", "No such route.");
        }

        /// <summary>A blob's bytes: all of them, or with a "bytes=from-[to]" range the slice as 206 with its Content-Range.</summary>
        public static Response Content(byte[] blob, string range)
        {
            if (range != null && range.StartsWith("bytes=", StringComparison.Ordinal))
            {
                var bounds = range.Substring(6).Split('-');
                long from = long.Parse(bounds[0], CultureInfo.InvariantCulture);
                long to = bounds[1].Length == 0 ? blob.Length - 1 : Math.Min(long.Parse(bounds[1], CultureInfo.InvariantCulture), blob.Length - 1);
                var slice = new byte[Math.Max(0, to - from + 1)];
                Array.Copy(blob, from, slice, 0, slice.Length);
                var partial = new Response(HttpStatusCode.PartialContent, slice, "application/octet-stream");
                partial.Headers["Content-Range"] = $"bytes {from}-{to}/{blob.Length}";
                partial.Headers["ETag"] = "\"" + Sha1(blob) + "\"";
                return partial;
            }

            var whole = new Response(HttpStatusCode.OK, blob, "application/octet-stream");
            whole.Headers["ETag"] = "\"" + Sha1(blob) + "\"";
            return whole;
        }

        private static string Sha1(byte[] content)
        {
            using var sha = System.Security.Cryptography.SHA1.Create();
            return BitConverter.ToString(sha.ComputeHash(content)).Replace("-", string.Empty).ToLowerInvariant();
        }

        private static bool Expired(Request request)
        {
            var now = DateTimeOffset.UtcNow;
            if (long.TryParse(request.Query["Expires"], out var expires))
            {
                return now.ToUnixTimeSeconds() > expires;
            }

            return DateTimeOffset.TryParseExact(request.Query["X-Amz-Date"], "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var signed)
                && long.TryParse(request.Query["X-Amz-Expires"], out var seconds)
                && now > signed.AddSeconds(seconds);
        }

        internal static Response S3Error(HttpStatusCode status, string code, string message)
            => new Response(status, Encoding.UTF8.GetBytes($"<?xml version=\"1.0\" encoding=\"UTF-8\"?><Error><Code>{code}</Code><Message>{message}</Message></Error>"), "application/xml");
    }
}
