// Stand-in for the cloud services: the L2FS routes (collections/{c}/filesystems/{f}/...), answered from memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class L2fsService
    {
        private readonly CloudServer _server;
        private readonly Dictionary<string, L2fsFileSystem> _fileSystems = new Dictionary<string, L2fsFileSystem>();

        public L2fsService(CloudServer server)
        {
            _server = server;
        }

        public Response Handle(Request request)
        {
            var s = request.Segments;
            // l2fs/items/{itemId}/filesystems
            if (request.Is("GET", 4) && s[1] == "items" && s[3] == "filesystems")
            {
                var fs = _fileSystems.Values.FirstOrDefault(f => f.Items.TryGetValue(s[2], out var i) && !i.Deleted);
                return fs == null ? Response.NotFound("Item " + s[2])
                    : Response.Json(new JObject { ["collection"] = fs.CollectionId, ["filesystem"] = fs.Id });
            }

            if (s.Length < 5 || s[1] != "collections" || s[3] != "filesystems")
            {
                return Response.NotFound("Route");
            }

            var fsId = s[4];
            string action = null;
            int colon = fsId.IndexOf(':');
            if (colon >= 0)
            {
                action = fsId.Substring(colon + 1);
                fsId = fsId.Substring(0, colon);
            }

            var key = s[2] + "/" + fsId;
            if (!_fileSystems.TryGetValue(key, out var fileSystem))
            {
                fileSystem = _fileSystems[key] = new L2fsFileSystem(s[2], fsId);
            }

            var user = User(request);
            var rest = s.Skip(5).ToArray();
            var method = request.Method;

            if (action == "sync" && method == "POST")
            {
                return Sync(fileSystem, (JObject)request.Json);
            }

            if (rest.Length == 0 && method == "GET")
            {
                return Response.Json(new JObject { ["$value"] = new JObject { ["components"] = new JObject { ["rootFolderId"] = new JObject { ["id"] = fileSystem.RootId } } } });
            }

            switch (rest[0])
            {
                case "folders" when rest.Length == 1 && method == "POST":
                    return CreateFolder(fileSystem, (JObject)request.Json, user);
                case "folders" when rest.Length == 2 && rest[1].EndsWith(":move", StringComparison.Ordinal) && method == "POST":
                    return Move(fileSystem, rest[1].Substring(0, rest[1].Length - 5), "Folder", (string)request.Json["destinationFolderId"], user);
                case "files" when rest.Length == 2 && rest[1].EndsWith(":move", StringComparison.Ordinal) && method == "POST":
                    return Move(fileSystem, rest[1].Substring(0, rest[1].Length - 5), "File", (string)request.Json["destinationFolderId"], user);
                case "folders" when rest.Length == 2 && method == "PATCH":
                    return Rename(fileSystem, rest[1], "Folder", request, user);
                case "files" when rest.Length == 2 && method == "PATCH":
                    return Rename(fileSystem, rest[1], "File", request, user);
                case "folders" when rest.Length == 2 && method == "DELETE":
                    return Delete(fileSystem, rest[1], "Folder", user);
                case "files" when rest.Length == 2 && method == "DELETE":
                    return Delete(fileSystem, rest[1], "File", user);
                case "items" when method == "GET":
                    var ids = (request.Query["itemIds"] ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    var found = ids.Select(id => Live(fileSystem, id, null)).Where(i => i != null).Select(i => ToSyncItem(fileSystem, i));
                    return Response.Json(new JObject { ["results"] = new JArray(found) });
                case "files:start-upload" when method == "POST":
                    return StartUpload(fileSystem, (JObject)request.Json);
                case "files:complete-upload" when method == "POST":
                    return CompleteUpload(fileSystem, (JObject)request.Json, user);
                case "files" when rest.Length >= 4 && rest[2] == "versions" && method == "GET":
                    return GetVersion(fileSystem, rest);
                case "relationships" when method == "POST":
                    return CreateRelationships(fileSystem, null, (JArray)request.Json);
                case "relationships" when method == "GET":
                    return GetRelationships(fileSystem, request);
                case "permissions" when method == "GET":
                    return Response.Json(new JObject
                    {
                        ["$typeid"] = "autodesk.l2fs:permissions-1.0.0",
                        ["$value"] = new JObject { ["permissions"] = new JArray(new JObject { ["id"] = user, ["type"] = "USER", ["explicit"] = new JArray("BROWSE", "VIEW", "READ", "WRITE", "DELETE") }) },
                    });
                default:
                    return Response.NotFound("Route");
            }
        }

        private static string User(Request request) => request.User;

        private static L2fsItem Live(L2fsFileSystem fs, string id, string type)
            => fs.Items.TryGetValue(id, out var item) && !item.Deleted && (type == null || item.Type == type) ? item : null;

        private static bool NameTaken(L2fsFileSystem fs, string parentId, string name, string exceptId)
            => fs.Items.Values.Any(i => !i.Deleted && i.ParentId == parentId && i.Id != exceptId && string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));

        private static void Touch(L2fsFileSystem fs, L2fsItem item, string user)
        {
            item.Seq = ++fs.Seq;
            item.Modified = DateTimeOffset.UtcNow;
            item.ModifiedBy = user;
        }

        private Response CreateFolder(L2fsFileSystem fs, JObject body, string user)
        {
            var props = (JObject)body["components"]["itemProperties"];
            var parentId = (string)props["parentFolderId"];
            var name = (string)props["name"];
            if (Live(fs, parentId, "Folder") == null)
            {
                return Response.NotFound("Parent folder " + parentId);
            }

            if (NameTaken(fs, parentId, name, null))
            {
                return Response.Error(HttpStatusCode.Conflict, "FS_NAME_CONFLICT", $"'{name}' already exists in the folder");
            }

            var folder = new L2fsItem { Id = "fold-" + Guid.NewGuid().ToString("N"), Type = "Folder", Name = name, ParentId = parentId, Hidden = (bool?)props["hidden"] ?? false, CreatedBy = user, Created = DateTimeOffset.UtcNow };
            fs.Items[folder.Id] = folder;
            Touch(fs, folder, user);
            return Response.Json(ToSyncItem(fs, folder), HttpStatusCode.Created);
        }

        private Response Move(L2fsFileSystem fs, string id, string type, string destinationId, string user)
        {
            var item = Live(fs, id, type);
            if (item == null)
            {
                return Response.NotFound(type + " " + id);
            }

            if (Live(fs, destinationId, "Folder") == null)
            {
                return Response.NotFound("Folder " + destinationId);
            }

            for (var p = destinationId; p != null; p = fs.Items[p].ParentId)
            {
                if (p == id)
                {
                    return Response.Error(HttpStatusCode.BadRequest, "FS_INVALID_MOVE", "A folder cannot move into itself");
                }
            }

            if (NameTaken(fs, destinationId, item.Name, item.Id))
            {
                return Response.Error(HttpStatusCode.Conflict, "FS_NAME_CONFLICT", $"'{item.Name}' already exists in the destination");
            }

            item.ParentId = destinationId;
            Touch(fs, item, user);
            return Response.Json(ToSyncItem(fs, item));
        }

        private Response Rename(L2fsFileSystem fs, string id, string type, Request request, string user)
        {
            var item = Live(fs, id, type);
            if (item == null)
            {
                return Response.NotFound(type + " " + id);
            }

            var name = (string)request.Json["components"]["itemProperties"]["name"];
            if (NameTaken(fs, item.ParentId, name, item.Id))
            {
                return Response.Error(HttpStatusCode.Conflict, "FS_NAME_CONFLICT", $"'{name}' already exists in the folder");
            }

            item.Name = name;
            Touch(fs, item, user);
            return request.Query["returnContent"] == "true" ? Response.Json(ToSyncItem(fs, item)) : Response.Empty();
        }

        private Response Delete(L2fsFileSystem fs, string id, string type, string user)
        {
            var item = Live(fs, id, type);
            if (item == null || item.Id == fs.RootId)
            {
                return Response.NotFound(type + " " + id);
            }

            var doomed = new Stack<L2fsItem>();
            doomed.Push(item);
            while (doomed.Count > 0)
            {
                var next = doomed.Pop();
                next.Deleted = true;
                Touch(fs, next, user);
                foreach (var child in fs.Items.Values.Where(i => i.ParentId == next.Id && !i.Deleted))
                {
                    doomed.Push(child);
                }
            }

            return Response.Empty();
        }

        private Response StartUpload(L2fsFileSystem fs, JObject body)
        {
            var uploadId = (string)body["uploadId"];
            if (uploadId != null && (!fs.Uploads.TryGetValue(uploadId, out var known) || known < DateTimeOffset.UtcNow))
            {
                return Response.Error(HttpStatusCode.NotFound, "FS_UPLOAD_NOT_FOUND", "The upload does not exist or has expired");
            }

            var withUrls = (bool?)body["uploadWithSignedUrl"] ?? false;
            if (uploadId == null)
            {
                uploadId = withUrls ? _server.Blobs.NewUpload() : Guid.NewGuid().ToString("N");
                fs.Uploads[uploadId] = DateTimeOffset.UtcNow.AddHours(24);
            }

            var urlExpiry = DateTimeOffset.UtcNow + _server.SignedUrlLifetime;
            var urls = withUrls ? _server.Blobs.PartUrls(uploadId, (int?)body["firstPart"] ?? 1, (int?)body["parts"] ?? 1, urlExpiry) : new List<string>();
            return Response.Json(new JObject
            {
                // without signed URLs the client puts the bytes into this OSS object itself
                ["storageId"] = withUrls ? uploadId : $"urn:adsk.objects:os.object:l2fs.{fs.Id}/{uploadId}",
                ["uploadId"] = uploadId,
                ["urlExpiration"] = urlExpiry,
                ["uploadExpiration"] = fs.Uploads[uploadId],
                ["urls"] = new JArray(urls),
            });
        }

        private Response CompleteUpload(L2fsFileSystem fs, JObject body, string user)
        {
            var storageId = (string)body["storageId"];
            var uploadId = (string)body["uploadId"] ?? storageId?.Substring(storageId.LastIndexOf('/') + 1);
            var stored = storageId != null && storageId != uploadId ? _server.Oss.Content(storageId) : null;
            if (uploadId == null || !fs.Uploads.TryGetValue(uploadId, out var expiry) || (stored == null && !_server.Blobs.HasUpload(uploadId)))
            {
                return Response.Error(HttpStatusCode.NotFound, "FS_UPLOAD_NOT_FOUND", "The upload does not exist");
            }

            if (expiry < DateTimeOffset.UtcNow)
            {
                return Response.Error(HttpStatusCode.Gone, "FS_UPLOAD_EXPIRED", "The upload has expired");
            }

            var components = (JObject)body["components"];
            var props = (JObject)components["itemProperties"];
            var fileProps = (JObject)components["fileProperties"];
            var parentId = (string)props["parentFolderId"];
            var name = (string)props["name"];
            var fileId = (string)body["id"];
            L2fsItem file;
            if (fileId != null)
            {
                file = Live(fs, fileId, "File");
                if (file == null)
                {
                    return Response.NotFound("File " + fileId);
                }
            }
            else
            {
                if (Live(fs, parentId, "Folder") == null)
                {
                    return Response.NotFound("Parent folder " + parentId);
                }

                if (NameTaken(fs, parentId, name, null))
                {
                    return Response.Error(HttpStatusCode.Conflict, "FS_NAME_CONFLICT", $"'{name}' already exists in the folder");
                }

                file = new L2fsItem { Id = "file-" + Guid.NewGuid().ToString("N"), Type = "File", ParentId = parentId, CreatedBy = user, Created = DateTimeOffset.UtcNow };
                fs.Items[file.Id] = file;
            }

            fs.Uploads.Remove(uploadId);
            var blobId = stored != null ? _server.Blobs.Put(stored) : _server.Blobs.Complete(uploadId);
            file.Name = name;
            file.ParentId = parentId ?? file.ParentId;
            var version = new L2fsVersion
            {
                Id = "ver-" + Guid.NewGuid().ToString("N"),
                Number = file.Versions.Count + 1,
                BlobId = blobId,
                Size = _server.Blobs.Get(blobId).LongLength,
                FileType = (string)fileProps?["fileType"],
                MimeType = (string)fileProps?["mimeType"],
            };
            file.Versions.Add(version);
            Touch(fs, file, user);
            if (body["relationships"] is JArray relationships && relationships.Count > 0)
            {
                CreateRelationships(fs, file, relationships);
            }

            return Response.Json(ToSyncItem(fs, file), HttpStatusCode.Created);
        }

        private Response GetVersion(L2fsFileSystem fs, string[] rest)
        {
            var file = Live(fs, rest[1], "File");
            var version = file?.Versions.FirstOrDefault(v => v.Id == rest[3]);
            if (version == null)
            {
                return Response.NotFound("Version " + rest[3]);
            }

            if (rest.Length == 5 && rest[4] == "blob")
            {
                return Response.Json(new JObject { ["url"] = _server.Blobs.DownloadUrl(version.BlobId, DateTimeOffset.UtcNow + _server.SignedUrlLifetime) });
            }

            return Response.Json(new JObject
            {
                ["$value"] = new JObject
                {
                    ["attributes"] = new JArray(
                        new JObject { ["name"] = "versionNumber", ["value"] = version.Number.ToString(CultureInfo.InvariantCulture) },
                        new JObject { ["name"] = "size", ["value"] = version.Size.ToString(CultureInfo.InvariantCulture) }),
                },
            });
        }

        /// <summary>Relationships from the tip version of <paramref name="from"/>, or from each entry's fromId.</summary>
        private Response CreateRelationships(L2fsFileSystem fs, L2fsItem from, JArray relationships)
        {
            foreach (JObject r in relationships)
            {
                var fromFile = from ?? Live(fs, (string)r["fromId"], "File");
                var to = Live(fs, (string)r["toId"], "File");
                if (fromFile == null || to == null)
                {
                    return Response.NotFound("Relationship end");
                }

                fs.Relationships.Add(new JObject
                {
                    ["id"] = "rel-" + Guid.NewGuid().ToString("N"),
                    ["$typeid"] = "autodesk.l2fs:relationship-1.0.0",
                    ["$value"] = new JObject
                    {
                        ["components"] = new JObject
                        {
                            ["relationshipProperties"] = new JObject
                            {
                                ["fromId"] = fromFile.Versions.Last().Id,
                                ["toId"] = to.Versions.Last().Id,
                                ["type"] = (string)r["type"],
                                ["hasPathChanged"] = false,
                                ["extRelationshipId"] = (string)r["extRelationshipId"] ?? string.Empty,
                                ["fromVersionId"] = fromFile.Versions.Last().Id,
                                ["fromFileId"] = fromFile.Id,
                                ["toVersionId"] = to.Versions.Last().Id,
                                ["toFileId"] = to.Id,
                            },
                        },
                    },
                });
            }

            return Response.Empty(HttpStatusCode.Created);
        }

        private Response GetRelationships(L2fsFileSystem fs, Request request)
        {
            var ids = new HashSet<string>((request.Query["itemIds"] ?? string.Empty).Split(','));
            var matching = fs.Relationships.Where(r =>
            {
                var p = r["$value"]["components"]["relationshipProperties"];
                return ids.Contains((string)p["fromFileId"]) || ids.Contains((string)p["toFileId"]) || ids.Contains((string)p["fromVersionId"]) || ids.Contains((string)p["toVersionId"]);
            }).ToList();
            int offset = int.TryParse(request.Query["cursor"], out var c) ? c : 0;
            var page = matching.Skip(offset).Take(_server.MaxPageSize).ToList();
            int next = offset + page.Count;
            string cursor = next < matching.Count ? next.ToString(CultureInfo.InvariantCulture) : null;
            return Response.Json(new JObject
            {
                ["pagination"] = new JObject
                {
                    ["limit"] = _server.MaxPageSize,
                    ["cursor"] = cursor,
                    ["nextUrl"] = cursor == null ? null : $"{request.Url.GetLeftPart(UriPartial.Path)}?itemIds={Uri.EscapeDataString(request.Query["itemIds"])}&cursor={cursor}",
                },
                ["results"] = new JArray(page),
            });
        }

        /// <summary>Changes after the sync token (a change number), oldest first, at most limit of them.</summary>
        private Response Sync(L2fsFileSystem fs, JObject body)
        {
            var token = (string)body["syncToken"];
            long since = 0;
            if (token != null && (!long.TryParse(token, NumberStyles.None, CultureInfo.InvariantCulture, out since) || since > fs.Seq))
            {
                // a token this server never issued: it cannot continue from it and asks the client to clear its local data
                return Response.Json(new JObject { ["current"] = new JArray(), ["deleted"] = new JArray(), ["nextSyncToken"] = null, ["moreData"] = false, ["clearLocalData"] = true, ["indexComplete"] = true });
            }

            int limit = Math.Min((int?)body["limit"] ?? 1000, _server.MaxPageSize);
            var changed = fs.Items.Values.Where(i => i.Seq > since && i.Id != fs.RootId && !(token == null && i.Deleted)).OrderBy(i => i.Seq).ToList();
            var batch = changed.Take(limit).ToList();
            long nextToken = batch.Count > 0 ? batch.Last().Seq : Math.Max(since, token == null ? fs.Seq : since);
            return Response.Json(new JObject
            {
                ["current"] = new JArray(batch.Where(i => !i.Deleted).Select(i => ToSyncItem(fs, i))),
                ["deleted"] = new JArray(batch.Where(i => i.Deleted).Select(i => new JObject { ["id"] = i.Id, ["type"] = i.Type })),
                ["nextSyncToken"] = nextToken.ToString(CultureInfo.InvariantCulture),
                ["moreData"] = changed.Count > batch.Count,
                ["clearLocalData"] = false,
                ["indexComplete"] = true,
            });
        }

        private static JObject ToSyncItem(L2fsFileSystem fs, L2fsItem item)
        {
            var path = new List<JObject>();
            for (var p = item.ParentId; p != null; p = fs.Items[p].ParentId)
            {
                path.Insert(0, new JObject { ["id"] = p, ["name"] = fs.Items[p].Name });
            }

            var components = new JObject
            {
                ["path"] = new JArray(path),
                ["itemProperties"] = new JObject { ["hidden"] = item.Hidden, ["parentFolderId"] = item.ParentId, ["name"] = item.Name, ["type"] = item.Type },
            };
            if (item.Type == "Folder")
            {
                components["folderProperties"] = new JObject { ["childCount"] = fs.Items.Values.Count(i => i.ParentId == item.Id && !i.Deleted) };
            }
            else if (item.Versions.Count > 0)
            {
                var tip = item.Versions.Last();
                components["fileProperties"] = new JObject { ["size"] = tip.Size.ToString(CultureInfo.InvariantCulture), ["fileType"] = tip.FileType, ["mimeType"] = tip.MimeType };
                components["version"] = new JObject { ["number"] = tip.Number, ["id"] = tip.Id };
                components["storageProperties"] = new JObject { ["id"] = tip.BlobId, ["system"] = "l2fs" };
            }

            return new JObject
            {
                ["$typeid"] = item.Type == "Folder" ? "autodesk.data.l2fs:assets.folder-1.0.0" : "autodesk.data.l2fs:assets.file-1.0.0",
                ["id"] = item.Id,
                ["createdBy"] = new JObject { ["userInfo"] = new JObject { ["userId"] = item.CreatedBy }, ["date"] = item.Created },
                ["lastModifiedBy"] = new JObject { ["userInfo"] = new JObject { ["userId"] = item.ModifiedBy }, ["date"] = item.Modified },
                ["$value"] = new JObject { ["components"] = components, ["attributes"] = new JArray() },
            };
        }
    }
}
