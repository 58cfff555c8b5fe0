// Stand-in for the cloud services: ACC Docs / Forma routes under projects/{p}/ (folders:batch-get, documents:batch-get,
// documents:move, documents:rename, documents:process), answered from the folders and documents it holds; documents:move
// also moves and renames the data-management side's items (dm/), which are the same documents.
// plus naming standards (v1 and cde-naming-standards), folder custom attribute definitions (paged) with their constraints,
// definitions by id (custom-attribute-definitions:batch-get) and the list values of one (.../{id}/items, searched and sorted).
// The desktop sync of a project (projects/{id without "b."}/folders:desktop-sync, documents:desktop-sync, permissions:desktop-sync,
// POST {syncToken, limit}, and api:desktop-sync-status, POST [{syncToken, referenceId}]) answers from the data-management side:
// the folders under the DM project's root folder, its items as documents with their tip version, and full access to each folder.
// The sync token is the DM change counter: a blank token gets everything, a token only what changed or was deleted after it
// (one page); a token it never issued (not a number, or past the counter) is answered with overwrite, the server's reset;
// the status reports moreData where something changed after the token.
// Folders, documents, naming standards and attribute definitions are added with POST {acc|forma}/projects/{p}/folders,
// .../documents, .../naming-standards and .../folders/{urn}/custom-attribute-definitions (the stand-in's own seeding routes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class DocsService
    {
        private readonly CloudServer _server;
        private readonly DmService _dm;
        private readonly Dictionary<string, JObject> _folders = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> _documents = new Dictionary<string, JObject>();
        private readonly HashSet<string> _processed = new HashSet<string>();
        private readonly Dictionary<string, List<JObject>> _lists = new Dictionary<string, List<JObject>>();

        public DocsService(CloudServer server, DmService dm)
        {
            _server = server;
            _dm = dm;
        }

        public Response Handle(Request request)
        {
            var s = request.Segments;
            if (s.Length < 4 || s[1] != "projects")
            {
                return Response.NotFound("Route");
            }

            var project = s[0] + "/" + s[2];
            var rest = string.Join("/", s.Skip(3));
            if (rest == "naming-standards" || rest == "cde-naming-standards" || (s.Length == 6 && s[3] == "folders" && s[5] == "custom-attribute-definitions"))
            {
                return request.Method == "POST" ? AddToList(project + "|" + rest, (JObject)request.Json) : Page(List(project + "|" + rest), request);
            }

            if (s.Length == 5 && (s[3] == "naming-standards" || s[3] == "cde-naming-standards") && request.Method == "GET")
            {
                var standard = List(project + "|" + s[3]).FirstOrDefault(n => (string)n["id"] == s[4]);
                return standard == null ? Response.NotFound("Naming standard " + s[4]) : Response.Json(standard);
            }

            if (rest == "custom-attribute-definitions/constraints:batch-get" && request.Method == "POST")
            {
                var ids = new HashSet<int>(((JArray)(request.Json["Ids"] ?? request.Json["attributeIds"])).Select(i => (int)i));
                var definitions = Definitions(project).Where(d => ids.Contains((int)d["id"]));
                return Response.Json(new JArray(definitions.GroupBy(d => (int)d["id"]).Select(g => new JObject
                {
                    ["id"] = g.Key,
                    ["projectId"] = s[2],
                    ["attributeId"] = g.Key,
                    ["constraints"] = g.First()["constraints"] ?? new JArray(),
                })));
            }

            if (rest == "custom-attribute-definitions:batch-get" && request.Method == "POST")
            {
                var ids = ((JArray)request.Json["attributeIds"]).Select(i => (int)i).ToList();
                var found = Definitions(project).Where(d => ids.Contains((int)d["id"])).GroupBy(d => (int)d["id"]).Select(g => g.First()).ToList();
                var missing = ids.Except(found.Select(d => (int)d["id"])).ToList();
                var errors = missing.Count == 0 ? new JArray() : new JArray(new JObject { ["code"] = "NOT_FOUND", ["title"] = "Not found", ["detail"] = "Attributes were not found", ["items"] = new JArray(missing) });
                return Response.Json(new JObject { ["results"] = new JArray(found), ["errors"] = errors });
            }

            if (s.Length == 6 && s[3] == "custom-attribute-definitions" && s[5] == "items" && request.Method == "GET")
            {
                var definition = Definitions(project).FirstOrDefault(d => (string)d["id"] == s[4]);
                if (definition == null)
                {
                    return Response.NotFound("Attribute " + s[4]);
                }

                var search = request.Query["searchText"];
                var sort = request.Query["sort"] ?? string.Empty;
                var items = (definition["options"] as JArray ?? new JArray()).Cast<JObject>()
                    .Where(o => string.IsNullOrEmpty(search) || ((string)o["value"]).IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0)
                    .Select(o => new JObject { ["value"] = o["value"], ["description"] = o["description"] }).ToList();
                if (sort.TrimStart('-') == "linkedListsValue")
                {
                    items = items.OrderBy(o => (string)o["value"], StringComparer.OrdinalIgnoreCase).ToList();
                }

                if (sort.StartsWith("-", StringComparison.Ordinal))
                {
                    items.Reverse();
                }

                return Page(items, request);
            }

            if (s.Length != 4 || request.Method != "POST")
            {
                return Response.NotFound("Route");
            }

            switch (s[3])
            {
                case "folders":
                    return Seed(project, _folders, (JObject)request.Json, "urn:adsk.wipprod:fs.folder:");
                case "documents":
                    var document = (JObject)request.Json;
                    if (!_folders.ContainsKey(project + "|" + (string)document["parentFolderUrn"]))
                    {
                        return Response.NotFound("Folder " + (string)document["parentFolderUrn"]);
                    }

                    document["versionNumber"] ??= 1;
                    return Seed(project, _documents, document, "urn:adsk.wipprod:dm.lineage:");
                case "folders:batch-get":
                    return BatchGet(project, _folders, request, folder => folder);
                case "documents:batch-get":
                    return BatchGet(project, _documents, request, doc => new JObject
                    {
                        ["urn"] = doc["urn"],
                        ["includedVersion"] = new JObject { ["customAttributes"] = doc["customAttributes"] ?? new JArray() },
                    });
                case "documents:move":
                    return Move(project, request);
                case "documents:rename":
                    return Rename(project, (JObject)request.Json);
                case "documents:process":
                    return Process(project, (JObject)request.Json);
                case "folders:desktop-sync":
                case "documents:desktop-sync":
                case "permissions:desktop-sync":
                    return DesktopSync(s[2], s[3].Split(':')[0], (string)request.Json["syncToken"]);
                case "api:desktop-sync-status":
                    return DesktopSyncStatus(s[2], (JArray)request.Json);
                default:
                    return Response.NotFound("Route");
            }
        }

        private List<JObject> List(string key) => _lists.TryGetValue(key, out var list) ? list : (_lists[key] = new List<JObject>());

        private IEnumerable<JObject> Definitions(string project) => _lists.Where(l => l.Key.StartsWith(project + "|folders/", StringComparison.Ordinal)).SelectMany(l => l.Value);

        private Response AddToList(string key, JObject entity)
        {
            var list = List(key);
            entity["id"] ??= key.EndsWith("naming-standards", StringComparison.Ordinal) ? (JToken)Guid.NewGuid().ToString("N") : _lists.Values.Sum(l => l.Count) + 1;
            list.Add(entity);
            return Response.Json(entity, HttpStatusCode.Created);
        }

        private Response Page(List<JObject> all, Request request)
        {
            int limit = Math.Min(int.TryParse(request.Query["limit"], out var l) ? l : 50, _server.MaxPageSize);
            int offset = int.TryParse(request.Query["offset"], out var o) ? o : 0;
            string Link(int at) => $"{request.Url.GetLeftPart(UriPartial.Path)}?" + string.Join("&", request.Query.AllKeys.Where(k => k != null && k != "limit" && k != "offset")
                .Select(k => k + "=" + Uri.EscapeDataString(request.Query[k])).Concat(new[] { $"limit={limit}", $"offset={at}" }));
            return Response.Json(new JObject
            {
                ["results"] = new JArray(all.Skip(offset).Take(limit)),
                ["pagination"] = new JObject
                {
                    ["offset"] = offset,
                    ["limit"] = limit,
                    ["totalResults"] = all.Count,
                    ["nextUrl"] = offset + limit < all.Count ? Link(offset + limit) : null,
                    ["prevUrl"] = offset > 0 ? Link(Math.Max(0, offset - limit)) : null,
                },
            });
        }

        private static Response Seed(string project, Dictionary<string, JObject> store, JObject entity, string urnPrefix)
        {
            entity["urn"] ??= urnPrefix + Guid.NewGuid().ToString("N");
            store[project + "|" + (string)entity["urn"]] = entity;
            return Response.Json(entity, HttpStatusCode.Created);
        }

        private static Response BatchGet(string project, Dictionary<string, JObject> store, Request request, Func<JObject, JObject> shape)
        {
            var urns = ((JArray)request.Json["urns"]).Select(u => (string)u).ToList();
            var found = urns.Where(u => store.ContainsKey(project + "|" + u)).Select(u => shape(store[project + "|" + u]));
            var missing = urns.Where(u => !store.ContainsKey(project + "|" + u)).Select(u => new JObject { ["urn"] = u, ["code"] = "NOT_FOUND", ["error"] = "Not found", ["detail"] = $"{u} does not exist" });
            return Response.Json(new JObject { ["results"] = new JArray(found), ["errors"] = new JArray(missing) });
        }

        private Response Move(string project, Request request)
        {
            var target = request.Query["targetFolder"];
            if (!_folders.ContainsKey(project + "|" + target) && _dm.Entity(target) == null)
            {
                return Response.NotFound("Folder " + target);
            }

            var results = new JArray();
            var errors = new JArray();
            foreach (JObject item in (JArray)request.Json)
            {
                if (_dm.Entity((string)item["urn"]) is JObject dmItem)
                {
                    results.Add(MoveDmItem(dmItem, target, (string)item["name"]));
                    continue;
                }

                if (!_documents.TryGetValue(project + "|" + (string)item["urn"], out var doc))
                {
                    errors.Add(new JObject { ["code"] = "NOT_FOUND", ["title"] = "Not found", ["detail"] = $"{item["urn"]} does not exist" });
                    continue;
                }

                doc["parentFolderUrn"] = target;
                doc["name"] = (string)item["name"] ?? (string)doc["name"];
                Touch(doc);
                results.Add(doc);
            }

            return Response.Json(new JObject { ["results"] = results, ["errors"] = errors });
        }

        /// <summary>A document of the data-management side (an item under dm/): its item moves and its tip version takes the name.</summary>
        private JObject MoveDmItem(JObject item, string target, string name)
        {
            var tip = Tip(item);
            item["attributes"]["parentFolderUrn"] = target;
            _dm.Changed(item);
            tip["attributes"]["name"] = item["attributes"]["tipVersion"]["name"] = name ?? (string)tip["attributes"]["name"];
            return new JObject
            {
                ["urn"] = item["id"], ["name"] = tip["attributes"]["name"], ["parentFolderUrn"] = target, ["tipVersionUrn"] = tip["id"],
                ["includedVersion"] = new JObject { ["storageUrn"] = tip["attributes"]["storageId"] },
            };
        }

        private JObject Tip(JObject item) => _dm.Of("versions").Where(v => (string)v["attributes"]["itemUrn"] == (string)item["id"]).OrderBy(v => (int)v["attributes"]["versionNumber"]).Last();

        /// <summary>The project's root folder on the data-management side (its id is the DM project's without "b.").</summary>
        private string DmRoot(string projectId)
            => (string)(_dm.Entity("b." + projectId) ?? _dm.Entity(projectId))?["attributes"]?["rootFolderUrn"];

        /// <summary>The folders (or items, for documents) of the project changed after the token, and those deleted after it.</summary>
        private void Changes(string root, string stream, long since, out List<JObject> current, out List<JObject> deleted)
        {
            var type = stream == "documents" ? "items" : "folders";
            long Change(JObject e) => type == "items" ? Math.Max((long)e["change"], (long)_dm.Entity((string)e["attributes"]["tipVersion"]["id"])["change"]) : (long)e["change"];
            current = _dm.Of(type).Where(e => (string)e["id"] != root && _dm.RootOf(e) == root && Change(e) > since).ToList();
            deleted = _dm.Deleted.Where(e => (string)e["type"] == type && (string)e["root"] == root && (long)e["change"] > since).ToList();
        }

        private Response DesktopSync(string projectId, string stream, string syncToken)
        {
            var root = DmRoot(projectId);
            if (root == null)
            {
                return Response.NotFound("Project " + projectId);
            }

            bool overwrite = !Issued(syncToken, out var since);
            Changes(root, stream, since, out var current, out var deleted);
            Func<JObject, JObject> shape = stream == "documents" ? (Func<JObject, JObject>)DesktopDocument : stream == "permissions" ? (Func<JObject, JObject>)DesktopPermission : f => DesktopFolder(f, root);
            return Response.Json(new JObject
            {
                ["current"] = new JObject { ["data"] = new JArray(current.Select(shape)) },
                ["deleted"] = new JObject { ["data"] = new JArray(deleted.Select(shape)) },
                ["moreData"] = false,
                ["overwrite"] = overwrite,
                ["nextSyncToken"] = _dm.Changes.ToString(),
            });
        }

        /// <summary>A blank token, or a change number this server has reached.</summary>
        private bool Issued(string syncToken, out long since)
        {
            since = 0;
            return string.IsNullOrEmpty(syncToken) || (long.TryParse(syncToken, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out since) && since <= _dm.Changes);
        }

        private Response DesktopSyncStatus(string projectId, JArray streams)
        {
            var root = DmRoot(projectId);
            if (root == null)
            {
                return Response.NotFound("Project " + projectId);
            }

            return Response.Json(new JObject
            {
                ["results"] = new JArray(streams.Select(t =>
                {
                    bool overwrite = !Issued((string)t["syncToken"], out var since);
                    Changes(root, (string)t["referenceId"], since, out var current, out var deleted);
                    return new JObject { ["syncToken"] = t["syncToken"], ["referenceId"] = t["referenceId"], ["moreData"] = current.Count + deleted.Count > 0, ["overwrite"] = overwrite };
                })),
                ["errors"] = new JArray(),
            });
        }

        private static JObject DesktopFolder(JObject folder, string root)
        {
            var a = folder["attributes"];
            return new JObject
            {
                ["urn"] = folder["id"], ["name"] = a["name"], ["parentUrn"] = a["parentFolderUrn"], ["isRoot"] = false, ["isTop"] = (string)a["parentFolderUrn"] == root,
                ["hidden"] = a["hidden"], ["createdAt"] = Time(a["createTime"]), ["createdByName"] = a["createUserName"],
                ["updatedAt"] = Time(a["lastModifiedTime"]), ["updatedByName"] = a["createUserName"],
            };
        }

        private JObject DesktopDocument(JObject item)
        {
            var a = item["attributes"];
            var tip = _dm.Entity((string)a["tipVersion"]["id"]);
            var v = tip["attributes"];
            return new JObject
            {
                ["urn"] = item["id"], ["name"] = v["name"], ["parentFolderUrn"] = a["parentFolderUrn"], ["tipVersionUrn"] = tip["id"], ["hidden"] = false,
                ["createdAt"] = Time(a["createTime"]), ["createdBy"] = a["createUserId"], ["createdByName"] = a["createUserName"],
                ["updatedAt"] = Time(v["lastModifiedTime"]), ["updatedBy"] = v["createUserId"], ["updatedByName"] = v["createUserName"],
                ["reserved"] = a["reserved"], ["reservedBy"] = a["reservedUserId"], ["reservedByName"] = a["reservedUserName"], ["reservedAt"] = Time(a["reservedTime"]),
                ["includedVersion"] = new JObject
                {
                    ["urn"] = tip["id"], ["name"] = v["name"], ["storageUrn"] = v["storageId"], ["storageSize"] = v["storageSize"],
                    ["versionNumber"] = v["versionNumber"], ["revision"] = v["versionNumber"], ["createdAt"] = Time(v["createTime"]), ["createdByName"] = v["createUserName"],
                    ["updatedAt"] = Time(v["lastModifiedTime"]), ["updatedByName"] = v["createUserName"],
                },
            };
        }

        /// <summary>The stand-in keeps no folder permissions: every folder grants every action.</summary>
        private static JObject DesktopPermission(JObject folder) => new JObject
        {
            ["urn"] = folder["id"], ["folderId"] = folder["id"], ["name"] = folder["attributes"]["name"],
            ["actions"] = new JArray("VIEW", "DOWNLOAD", "PUBLISH_MARKUP", "COLLABORATE", "PUBLISH", "EDIT", "CONTROL"),
        };

        private static string Time(JToken time) => time == null || time.Type == JTokenType.Null ? null : ((DateTimeOffset)time).ToString("O");

        private Response Rename(string project, JObject body)
        {
            var urn = ((string)body["versionedUrn"] ?? string.Empty).Split('?')[0];
            if (!_documents.TryGetValue(project + "|" + urn, out var doc))
            {
                return Response.NotFound("Document " + urn);
            }

            doc["name"] = body["name"];
            if (body["description"] != null)
            {
                doc["description"] = body["description"];
            }

            if (body["attributes"] is JArray attributes)
            {
                doc["customAttributes"] = new JArray(attributes.Select(a => new JObject { ["id"] = a["id"], ["value"] = a["value"] }));
            }

            Touch(doc);
            return Response.Json(doc);
        }

        private Response Process(string project, JObject body)
        {
            var urns = (body["urns"] as JArray ?? new JArray()).Select(u => ((string)u).Split('?')[0]).ToList();
            if (urns.Any(u => !_documents.ContainsKey(project + "|" + u)))
            {
                return Response.NotFound("Document");
            }

            if (urns.All(u => _processed.Contains(project + "|" + u)))
            {
                return Response.Error(HttpStatusCode.Conflict, "PROCESSING_COMPLETE", "PROCESSING_COMPLETE: the documents are already processed");
            }

            urns.ForEach(u => _processed.Add(project + "|" + u));
            return Response.Empty();
        }

        private static void Touch(JObject doc)
        {
            doc["updatedAt"] = DateTimeOffset.UtcNow.ToString("O");
            doc["versionNumber"] = (int)doc["versionNumber"] + 1;
        }
    }
}
