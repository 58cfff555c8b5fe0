// Stand-in for the cloud services: the data-management operations under dm/, each POST dm/{Operation} with a camel-case
// JSON body, answered with JSON:API documents computed from the hubs, projects, folders, items, versions and references
// it holds; errors as {errors:[{status,code,title,detail}]}. The user is the bearer token. Hubs and projects are added with
// POST dm/_hubs {name, edition} and POST dm/_projects {hubId, name} (the stand-in's own seeding routes); a project gets a root folder
// with a "Project Files" top folder. Every change (added, changed, reserved, deleted) gets the next number of a change counter,
// which the Docs desktop-sync routes read as their sync token; deleted folders and items are kept with their project's root.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class DmService
    {
        private readonly CloudServer _server;
        private readonly Dictionary<string, JObject> _entities = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<JObject>> _refs = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<JObject> _deleted = new List<JObject>();
        private long _changes;

        public DmService(CloudServer server)
        {
            _server = server;
        }

        public Response Handle(Request request)
        {
            if (request.Method != "POST" || request.Segments.Length != 2)
            {
                return Error(HttpStatusCode.NotFound, "NOT_FOUND", "Route was not found");
            }

            var body = (JObject)request.Json;
            var user = request.User;
            switch (request.Segments[1])
            {
                case "_hubs":
                    return Document(Add("hubs", "b." + NewId(), new JObject { ["name"] = (string)body["name"], ["edition"] = (string)body["edition"] }, user));
                case "_projects":
                    return AddProject(body, user);
                case "GetHubs":
                    return Document(new JArray(Of("hubs").Select(Resource)));
                case "GetHubProjects":
                    return HubProjects(body);
                case "GetHubProject":
                    return Find("projects", (string)body["projectId"], out var project) ?? Document(Resource(project));
                case "GetHubProjectTopFolders":
                    return Find("projects", (string)body["projectId"], out project)
                        ?? Document(new JArray(Children((string)project["attributes"]["rootFolderUrn"], "folders").Select(Resource)));
                case "GetFolder":
                    return Find("folders", (string)body["folderUrn"], out var folder) ?? Document(Resource(folder));
                case "GetItem":
                    return Find("items", (string)body["itemUrn"], out var item) ?? Document(Resource(item));
                case "CreateFolder":
                    return Find("folders", (string)body["parentFolderUrn"], out folder) ?? Named((string)body["parentFolderUrn"], (string)body["name"])
                        ?? Document(AddFolder((string)body["project"], (string)body["parentFolderUrn"], (string)body["name"], user), HttpStatusCode.Created);
                case "CreateStorage":
                    return Find("folders", (string)body["folderUrn"], out folder)
                        ?? Document(new JObject { ["type"] = "objects", ["id"] = "urn:adsk.objects:os.object:wip.dm.prod/" + NewId() }, HttpStatusCode.Created);
                case "CreateItem":
                    return CreateItem(body, user);
                case "CreateAnyVersion":
                    return Find("items", (string)body["parentItemUrn"], out item)
                        ?? Document(AddVersion(item, (string)body["name"], (string)body["storageUrn"], (string)body["extension"]?["type"], body["refs"], user), HttpStatusCode.Created);
                case "CopyVersionToSameItem":
                    return CopyVersion(body, user);
                case "PatchFolder":
                    return Find("folders", (string)body["folderUrn"], out folder) ?? Named((string)folder["attributes"]["parentFolderUrn"], (string)body["name"])
                        ?? Document(Resource(Touch(folder, "name", (string)body["name"])));
                case "PatchVersion":
                    return Find("versions", (string)body["versionUrn"], out var version) ?? Document(Resource(Touch(version, "name", (string)body["name"])));
                case "MoveFolder":
                    return Move("folders", (string)body["folderUrn"], (string)body["destinationFolderUrn"]);
                case "MutableMoveItem":
                    return Move("items", (string)body["itemUrn"], (string)body["destinationFolderUrn"]);
                case "ImmutableDeleteItem":
                    return Find("items", (string)body["itemUrn"], out item) ?? Delete(item);
                case "ImmutableDeleteFolder":
                    return Find("folders", (string)body["folderUrn"], out folder) ?? Delete(folder);
                case "ReserveItem":
                case "UnreserveItem":
                    return Find("items", (string)body["itemUrn"], out item) ?? Reserve(item, request.Segments[1] == "ReserveItem", user);
                case "ListRefs":
                    return ListRefs(body);
                default:
                    return Error(HttpStatusCode.NotFound, "NOT_FOUND", "Route was not found");
            }
        }

        private Response AddProject(JObject body, string user)
        {
            var hub = Find("hubs", (string)body["hubId"], out _);
            if (hub != null)
            {
                return hub;
            }

            var projectId = "b." + NewId();
            var root = Add("folders", "urn:adsk.wipprod:fs.folder:co." + NewId(), new JObject { ["name"] = "root", ["project"] = projectId, ["hidden"] = true }, user);
            AddFolder(projectId, (string)root["id"], "Project Files", user);
            return Document(Add("projects", projectId, new JObject
            {
                ["name"] = (string)body["name"],
                ["hubId"] = (string)body["hubId"],
                ["rootFolderUrn"] = (string)root["id"],
                ["extensionType"] = "projects:autodesk.bim360:Project",
                ["bimProjectType"] = "BIM360",
                ["scopes"] = new JArray("b360project.read"),
            }, user), HttpStatusCode.Created);
        }

        private Response HubProjects(JObject body)
        {
            var hub = Find("hubs", (string)body["hubId"], out _);
            if (hub != null)
            {
                return hub;
            }

            var projects = Of("projects").Where(p => (string)p["attributes"]["hubId"] == (string)body["hubId"]).ToList();
            int number = (int?)body["pageNumber"] ?? 0, size = _server.MaxPageSize;
            var document = new JObject { ["data"] = new JArray(projects.Skip(number * size).Take(size).Select(Resource)) };
            if ((number + 1) * size < projects.Count)
            {
                document["links"] = new JObject { ["next"] = new JObject { ["href"] = $"{_server.BaseAddress}dm/GetHubProjects?page%5Bnumber%5D={number + 1}" } };
            }

            return Response.Json(document);
        }

        private Response CreateItem(JObject body, string user)
        {
            var parent = (string)body["parentFolderUrn"];
            var missing = Find("folders", parent, out _) ?? Named(parent, (string)body["versionName"]);
            if (missing != null)
            {
                return missing;
            }

            var item = Add("items", "urn:adsk.wipprod:dm.lineage:" + NewId(), new JObject { ["parentFolderUrn"] = parent, ["project"] = (string)body["project"], ["reserved"] = false }, user);
            AddVersion(item, (string)body["versionName"], (string)body["storageUrn"], (string)body["versionExtension"]?["type"], body["refs"], user);
            return Document(Resource(item), HttpStatusCode.Created);
        }

        private Response CopyVersion(JObject body, string user)
        {
            var missing = Find("versions", (string)body["copyFrom"], out var from);
            if (missing != null)
            {
                return missing;
            }

            var attributes = (JObject)from["attributes"];
            var item = _entities[(string)attributes["itemUrn"]];
            return Document(AddVersion(item, (string)attributes["name"], (string)attributes["storageId"], (string)attributes["extensionType"], body["refs"], user), HttpStatusCode.Created);
        }

        private JObject AddFolder(string project, string parent, string name, string user)
        {
            var id = "urn:adsk.wipprod:fs.folder:co." + NewId();
            var webView = $"{_server.BaseAddress}docs/projects/{project}/folders/{Uri.EscapeDataString(id)}";
            return Add("folders", id, new JObject { ["name"] = name, ["parentFolderUrn"] = parent, ["project"] = project, ["hidden"] = false, ["webView"] = webView }, user);
        }

        private JObject AddVersion(JObject item, string name, string storageUrn, string extensionType, JToken refs, string user)
        {
            var number = Of("versions").Count(v => (string)v["attributes"]["itemUrn"] == (string)item["id"]) + 1;
            var lineage = ((string)item["id"]).Split(':').Last();
            var blob = _server.Oss.Content(storageUrn);
            var version = Add("versions", $"urn:adsk.wipprod:fs.file:vf.{lineage}?version={number}", new JObject
            {
                ["name"] = name,
                ["itemUrn"] = (string)item["id"],
                ["versionNumber"] = number,
                ["storageId"] = storageUrn,
                ["storageSize"] = blob?.LongLength,
                ["extensionType"] = extensionType ?? "versions:autodesk.core:File",
            }, user);
            Touch(item, "tipVersion", Attributes(version));
            _refs[(string)version["id"]] = (refs as JArray ?? new JArray()).Select(r => new JObject
            {
                ["toId"] = (string)r["resourceUrn"],
                ["extension"] = new JObject { ["type"] = r["extension"]?["type"], ["data"] = new JObject() },
            }).ToList();
            return version;
        }

        private Response Move(string type, string id, string destination)
        {
            var missing = Find(type, id, out var entity) ?? Find("folders", destination, out _);
            if (missing != null)
            {
                return missing;
            }

            var name = type == "items" ? (string)entity["attributes"]["tipVersion"]?["name"] : (string)entity["attributes"]["name"];
            return Named(destination, name) ?? Document(Resource(Touch(entity, "parentFolderUrn", destination)));
        }

        private Response Delete(JObject entity)
        {
            if ((string)entity["type"] == "folders" && Children((string)entity["id"], null).Any())
            {
                return Error(HttpStatusCode.Conflict, "FOLDER_NOT_EMPTY", "The folder is not empty");
            }

            entity["root"] = RootOf(entity);
            _deleted.Add(Changed(entity));
            _entities.Remove((string)entity["id"]);
            return Response.Empty();
        }

        private Response Reserve(JObject item, bool reserve, string user)
        {
            var attributes = (JObject)item["attributes"];
            if ((bool)attributes["reserved"] && (string)attributes["reservedUserId"] != user)
            {
                return Error(HttpStatusCode.Conflict, "ITEM_RESERVED", $"The item is reserved by {(string)attributes["reservedUserId"]}");
            }

            attributes["reserved"] = reserve;
            attributes["reservedUserId"] = reserve ? user : null;
            attributes["reservedUserName"] = reserve ? user : null;
            attributes["reservedTime"] = reserve ? (JToken)DateTimeOffset.UtcNow : null;
            return Document(Resource(Changed(item)));
        }

        private Response ListRefs(JObject body)
        {
            var data = new JArray();
            var included = new Dictionary<string, JObject>();
            foreach (var fromId in body["versionIds"]?.Values<string>() ?? Enumerable.Empty<string>())
            {
                foreach (var reference in _refs.TryGetValue(fromId, out var refs) ? refs : new List<JObject>())
                {
                    if (!_entities.TryGetValue((string)reference["toId"], out var to))
                    {
                        continue;
                    }

                    var resource = Resource(to);
                    resource["meta"] = new JObject { ["fromId"] = fromId, ["toId"] = (string)to["id"], ["extension"] = reference["extension"] };
                    data.Add(resource);
                    var item = _entities[(string)to["attributes"]["itemUrn"]];
                    included[(string)item["id"]] = Resource(item);
                }
            }

            return Response.Json(new JObject { ["data"] = data, ["included"] = new JArray(included.Values) });
        }

        private JObject Add(string type, string id, JObject attributes, string user)
        {
            var now = DateTimeOffset.UtcNow;
            attributes["createUserId"] = user;
            attributes["createUserName"] = user;
            attributes["createTime"] = now;
            attributes["lastModifiedTime"] = now;
            var entity = new JObject { ["type"] = type, ["id"] = id, ["attributes"] = attributes };
            _entities[id] = Changed(entity);
            return entity;
        }

        private JObject Touch(JObject entity, string name, JToken value)
        {
            entity["attributes"][name] = value;
            entity["attributes"]["lastModifiedTime"] = DateTimeOffset.UtcNow;
            return Changed(entity);
        }

        /// <summary>The number of the last change made.</summary>
        internal long Changes => _changes;

        /// <summary>The folders and items deleted so far, each with its "change" number and its project's "root" folder.</summary>
        internal IEnumerable<JObject> Deleted => _deleted;

        /// <summary>Stamps the entity with the next change number (kept beside its attributes, never answered).</summary>
        internal JObject Changed(JObject entity)
        {
            entity["change"] = ++_changes;
            return entity;
        }

        /// <summary>The root folder a folder or item is under (a project's root folder has no parent), or null.</summary>
        internal string RootOf(JObject entity)
        {
            while (entity != null && (string)entity["attributes"]["parentFolderUrn"] is string parent)
            {
                entity = Entity(parent);
            }

            return (string)entity?["id"];
        }

        internal IEnumerable<JObject> Of(string type) => _entities.Values.Where(e => (string)e["type"] == type);

        internal JObject Entity(string id) => id != null && _entities.TryGetValue(id, out var entity) ? entity : null;

        internal IEnumerable<JObject> Children(string folderUrn, string type)
            => _entities.Values.Where(e => (type == null || (string)e["type"] == type) && string.Equals((string)e["attributes"]["parentFolderUrn"], folderUrn, StringComparison.OrdinalIgnoreCase));

        /// <summary>A 409 when the folder already holds a folder or item of that name.</summary>
        private Response Named(string folderUrn, string name)
        {
            var taken = Children(folderUrn, null).Any(e => string.Equals(
                (string)e["type"] == "items" ? (string)e["attributes"]["tipVersion"]?["name"] : (string)e["attributes"]["name"], name, StringComparison.OrdinalIgnoreCase));
            return taken ? Error(HttpStatusCode.Conflict, "NAME_CONFLICT", $"'{name}' already exists in the folder") : null;
        }

        private Response Find(string type, string id, out JObject entity)
        {
            if (id != null && _entities.TryGetValue(id, out entity) && (string)entity["type"] == type)
            {
                return null;
            }

            entity = null;
            return Error(HttpStatusCode.NotFound, "NOT_FOUND", $"The {type.TrimEnd('s')} '{id}' was not found");
        }

        private static JObject Attributes(JObject entity)
        {
            var attributes = (JObject)entity["attributes"].DeepClone();
            attributes["id"] = entity["id"];
            attributes["type"] = entity["type"];
            return attributes;
        }

        private static JObject Resource(JObject entity)
        {
            var attributes = (JObject)entity["attributes"].DeepClone();
            attributes.Remove("project");
            return new JObject { ["type"] = entity["type"], ["id"] = entity["id"], ["attributes"] = attributes };
        }

        private static Response Document(JToken data, HttpStatusCode status = HttpStatusCode.OK) => Response.Json(new JObject { ["data"] = data }, status);

        internal static Response Error(HttpStatusCode status, string code, string detail)
            => Response.Json(new JObject { ["errors"] = new JArray(new JObject { ["status"] = ((int)status).ToString(), ["code"] = code, ["title"] = status.ToString(), ["detail"] = detail }) }, status);

        private static string NewId() => Guid.NewGuid().ToString("N");
    }
}
