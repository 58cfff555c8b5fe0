// Stand-in for the cloud services: OSS routes buckets/{b}/objects/{o}/signeds3upload|signeds3download|details, and the
// object itself: PUT (whole), PUT .../resumable (ranges by Content-Range and Session-Id: 202 until every byte is in, then
// 200 with the details), GET (with Range: 206), DELETE; with the objects' content kept in the blob store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class OssService
    {
        private readonly CloudServer _server;
        private readonly Dictionary<string, string> _objects = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _uploadKeys = new Dictionary<string, string>();
        private readonly Dictionary<string, SortedDictionary<long, byte[]>> _sessions = new Dictionary<string, SortedDictionary<long, byte[]>>();

        public OssService(CloudServer server)
        {
            _server = server;
        }

        public Response Handle(Request request)
        {
            var s = request.Segments;
            int b = Array.IndexOf(s, "buckets");
            if (b >= 0 && s.Length == b + 4 && s[b + 2] == "objects")
            {
                return Object(request, s[b + 1], s[b + 3]);
            }

            if (b < 0 || s.Length != b + 5 || s[b + 2] != "objects")
            {
                return Response.NotFound("Route");
            }

            string bucket = s[b + 1], objectKey = s[b + 3], action = s[b + 4], key = bucket + "/" + objectKey;
            switch (action)
            {
                case "signeds3upload" when request.Method == "GET":
                {
                    var uploadKey = request.Query["uploadKey"];
                    if (string.IsNullOrEmpty(uploadKey))
                    {
                        uploadKey = _server.Blobs.NewUpload();
                        _uploadKeys[uploadKey] = key;
                    }
                    else if (!_uploadKeys.TryGetValue(uploadKey, out var forKey) || forKey != key || !_server.Blobs.HasUpload(uploadKey))
                    {
                        return Response.Error(HttpStatusCode.NotFound, "UPLOAD_NOT_FOUND", "The upload key is unknown");
                    }

                    var expiry = DateTimeOffset.UtcNow + _server.SignedUrlLifetime;
                    int parts = int.TryParse(request.Query["parts"], out var p) ? p : 1;
                    int firstPart = int.TryParse(request.Query["firstPart"], out var f) ? f : 1;
                    return Response.Json(new JObject
                    {
                        ["uploadKey"] = uploadKey,
                        ["uploadExpiration"] = DateTimeOffset.UtcNow.AddHours(24),
                        ["urlExpiration"] = expiry,
                        ["urls"] = new JArray(_server.Blobs.PartUrls(uploadKey, firstPart, parts, expiry)),
                    });
                }

                case "signeds3upload" when request.Method == "POST":
                {
                    var body = (JObject)request.Json;
                    var uploadKey = (string)body["uploadKey"];
                    if (uploadKey == null || !_uploadKeys.TryGetValue(uploadKey, out var forKey) || forKey != key || !_server.Blobs.HasUpload(uploadKey))
                    {
                        return Response.Error(HttpStatusCode.NotFound, "UPLOAD_NOT_FOUND", "The upload key is unknown");
                    }

                    var parts = _server.Blobs.Parts(uploadKey);
                    _uploadKeys.Remove(uploadKey);
                    _objects[key] = _server.Blobs.Complete(uploadKey);
                    var size = _server.Blobs.Get(_objects[key]).LongLength;
                    if ((long?)body["size"] is long expected && expected != size)
                    {
                        return Response.Json(new JObject
                        {
                            ["uploadKey"] = uploadKey,
                            ["status"] = "error",
                            ["reason"] = "Size mismatch",
                            ["size"] = new JObject { ["expected"] = expected, ["detected"] = size },
                            ["parts"] = new JArray(parts.Select(n => new JObject { ["part"] = n, ["status"] = "Pending" })),
                        });
                    }

                    return Response.Json(Details(bucket, objectKey, key));
                }

                case "signeds3download" when request.Method == "GET":
                {
                    if (!_objects.TryGetValue(key, out var blobId))
                    {
                        return Response.Error(HttpStatusCode.NotFound, "NOT_FOUND", "Object not found");
                    }

                    var content = _server.Blobs.Get(blobId);
                    return Response.Json(new JObject
                    {
                        ["status"] = "complete",
                        ["url"] = _server.Blobs.DownloadUrl(blobId, DateTimeOffset.UtcNow + _server.SignedUrlLifetime),
                        ["params"] = new JObject { ["content-type"] = "application/octet-stream", ["content-disposition"] = $"attachment; filename=\"{objectKey}\"" },
                        ["size"] = content.LongLength,
                        ["sha1"] = Sha1(content),
                    });
                }

                case "resumable" when request.Method == "PUT":
                    return Resumable(request, bucket, objectKey);

                case "details" when request.Method == "GET":
                    return _objects.ContainsKey(key) ? Response.Json(Details(bucket, objectKey, key)) : Response.Error(HttpStatusCode.NotFound, "NOT_FOUND", "Object not found");

                default:
                    return Response.NotFound("Route");
            }
        }

        private Response Object(Request request, string bucket, string objectKey)
        {
            var key = bucket + "/" + objectKey;
            switch (request.Method)
            {
                case "PUT":
                    _objects[key] = _server.Blobs.Put(request.Body);
                    return Response.Json(Details(bucket, objectKey, key));
                case "GET":
                    return _objects.TryGetValue(key, out var blobId) ? BlobStore.Content(_server.Blobs.Get(blobId), request.Headers["Range"]) : Response.Error(HttpStatusCode.NotFound, "NOT_FOUND", "Object not found");
                case "DELETE":
                    return _objects.Remove(key) ? Response.Empty(HttpStatusCode.OK) : Response.Error(HttpStatusCode.NotFound, "NOT_FOUND", "Object not found");
                default:
                    return Response.NotFound("Route");
            }
        }

        /// <summary>One range "bytes from-to/total" of a session; the object is made when the ranges cover every byte.</summary>
        private Response Resumable(Request request, string bucket, string objectKey)
        {
            var range = System.Text.RegularExpressions.Regex.Match(request.Headers["Content-Range"] ?? "", @"^bytes (\d+)-(\d+)/(\d+)$");
            var session = request.Headers["Session-Id"];
            if (!range.Success || string.IsNullOrEmpty(session))
            {
                return Response.Error(HttpStatusCode.BadRequest, "BAD_INPUT", "Content-Range and Session-Id are needed");
            }

            long from = long.Parse(range.Groups[1].Value), to = long.Parse(range.Groups[2].Value), total = long.Parse(range.Groups[3].Value);
            if (to - from + 1 != request.Body.LongLength || to >= total)
            {
                return Response.Error(HttpStatusCode.RequestedRangeNotSatisfiable, "WRONG_BYTE_RANGE", "The body does not match the Content-Range");
            }

            var id = bucket + "/" + objectKey + "|" + session;
            if (!_sessions.TryGetValue(id, out var ranges))
            {
                _sessions[id] = ranges = new SortedDictionary<long, byte[]>();
            }

            ranges[from] = request.Body;
            if (ranges.Values.Sum(r => r.LongLength) < total)
            {
                var accepted = Response.Empty(HttpStatusCode.Accepted);
                accepted.Headers["Range"] = $"bytes=0-{ranges.Values.Sum(r => r.LongLength) - 1}";
                return accepted;
            }

            _sessions.Remove(id);
            var key = bucket + "/" + objectKey;
            _objects[key] = _server.Blobs.Put(ranges.Values.SelectMany(r => r).ToArray());
            return Response.Json(Details(bucket, objectKey, key));
        }

        /// <summary>The content of the object a storage URN "urn:adsk.objects:os.object:{bucket}/{key}" names, or null.</summary>
        public byte[] Content(string storageUrn)
        {
            var key = storageUrn?.Substring(storageUrn.LastIndexOf(':') + 1);
            return key != null && _objects.TryGetValue(key, out var blobId) ? _server.Blobs.Get(blobId) : null;
        }

        private JObject Details(string bucket, string objectKey, string key)
        {
            var content = _server.Blobs.Get(_objects[key]);
            return new JObject
            {
                ["bucketKey"] = bucket,
                ["objectId"] = $"urn:adsk.objects:os.object:{bucket}/{objectKey}",
                ["objectKey"] = objectKey,
                ["sha1"] = Sha1(content),
                ["size"] = content.LongLength,
                ["contentType"] = "application/octet-stream",
                ["location"] = $"{_server.BaseAddress}oss/buckets/{bucket}/objects/{Uri.EscapeDataString(objectKey)}",
            };
        }

        private static string Sha1(byte[] content)
        {
            using var sha = SHA1.Create();
            return BitConverter.ToString(sha.ComputeHash(content)).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
