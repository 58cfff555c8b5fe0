// Stand-in for the cloud services: the WIP data-management operations under wip/, each POST wip/{Operation} with a
// camel-case JSON body (CreateFolders, GetFolder, GetFolderContents paged by pageToken/nextPageToken, CreateVersionedFiles,
// RenameEntity, DeleteLineages, QueryFolderContents filtered by entityType FOLDER/FILE or by title or name, Equal or NotEqual),
// answered from the folders and file lineages it holds. A folder created without a parent is a root.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class WipService
    {
        private readonly CloudServer _server;
        private readonly Dictionary<string, JObject> _folders = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, JObject> _lineages = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);

        public WipService(CloudServer server)
        {
            _server = server;
        }

        public Response Handle(Request request)
        {
            if (request.Method != "POST" || request.Segments.Length != 2)
            {
                return Response.NotFound("Route");
            }

            var body = (JObject)request.Json;
            switch (request.Segments[1])
            {
                case "CreateFolders":
                    return CreateFolders((JArray)body["folders"]);
                case "GetFolder":
                    return _folders.TryGetValue((string)body["urn"] ?? "", out var folder) ? Response.Json(folder) : Response.NotFound("Folder " + (string)body["urn"]);
                case "GetFolderContents":
                    return FolderContents(body);
                case "QueryFolderContents":
                    return FolderContents(body, (JArray)body["filterCriteria"]);
                case "CreateVersionedFiles":
                    return CreateVersionedFiles(body);
                case "RenameEntity":
                    return Rename(body);
                case "DeleteLineages":
                    var urns = body["lineageUrns"]?.Values<string>().ToList() ?? new List<string>();
                    var unknown = urns.FirstOrDefault(u => !_lineages.ContainsKey(u));
                    if (unknown != null)
                    {
                        return Response.NotFound("Lineage " + unknown);
                    }

                    urns.ForEach(u => _lineages.Remove(u));
                    return Response.Empty();
                default:
                    return Response.NotFound("Route");
            }
        }

        private Response CreateFolders(JArray folders)
        {
            var created = new JArray();
            foreach (JObject asked in folders ?? new JArray())
            {
                var parent = (string)asked["parentFolderUrn"];
                if (parent != null && !_folders.ContainsKey(parent))
                {
                    return Response.NotFound("Folder " + parent);
                }

                if (Taken(parent, (string)asked["name"]))
                {
                    return Response.Error(HttpStatusCode.Conflict, "NAME_CONFLICT", $"'{(string)asked["name"]}' already exists in the folder");
                }

                var now = DateTimeOffset.UtcNow;
                var folder = new JObject
                {
                    ["urn"] = "urn:adsk.wipprod:fs.folder:co." + Guid.NewGuid().ToString("N"),
                    ["parentFolderUrn"] = parent,
                    ["name"] = (string)asked["name"],
                    ["title"] = (string)asked["title"] ?? (string)asked["name"],
                    ["path"] = parent == null ? "/" : ((string)_folders[parent]["path"]).TrimEnd('/') + "/" + (string)asked["name"],
                    ["createTime"] = now,
                    ["lastModifiedTime"] = now,
                };
                _folders[(string)folder["urn"]] = folder;
                created.Add(folder);
            }

            return Response.Json(created);
        }

        /// <summary>Folders first, then files, by name; pageToken is the offset of the page.</summary>
        private Response FolderContents(JObject body, JArray criteria = null)
        {
            var urn = (string)body["urn"] ?? "";
            if (!_folders.ContainsKey(urn))
            {
                return Response.NotFound("Folder " + urn);
            }

            var entries = _folders.Values.Where(f => string.Equals((string)f["parentFolderUrn"], urn, StringComparison.OrdinalIgnoreCase)).OrderBy(f => (string)f["name"], StringComparer.OrdinalIgnoreCase)
                .Concat(_lineages.Values.Where(l => string.Equals((string)l["lineage"]["parentFolderUrn"], urn, StringComparison.OrdinalIgnoreCase)).OrderBy(l => (string)l["versionedFile"]["name"], StringComparer.OrdinalIgnoreCase))
                .Where(e => (criteria ?? new JArray()).All(c => Matches(e, (JObject)c)))
                .ToList();
            int offset = int.TryParse((string)body["pageToken"], out var o) ? o : 0, size = _server.MaxPageSize;
            var page = entries.Skip(offset).Take(size).ToList();
            var answer = new JObject
            {
                ["folders"] = new JArray(page.Where(e => e["urn"] != null)),
                ["versionedFiles"] = new JArray(page.Where(e => e["lineage"] != null)),
            };
            if (offset + size < entries.Count)
            {
                answer["nextPageToken"] = (offset + size).ToString();
            }

            return Response.Json(answer);
        }

        private Response CreateVersionedFiles(JObject body)
        {
            var made = new JArray();
            foreach (JObject asked in (JArray)body["versionsAndLineages"] ?? new JArray())
            {
                var lineage = (JObject)asked["lineage"].DeepClone();
                var version = (JObject)asked["versionedFile"].DeepClone();
                var lineageUrn = (string)lineage["urn"];
                JObject existing = null;
                if (lineageUrn != null && !_lineages.TryGetValue(lineageUrn, out existing))
                {
                    return Response.NotFound("Lineage " + lineageUrn);
                }

                var parent = (string)(existing?["lineage"]["parentFolderUrn"] ?? lineage["parentFolderUrn"]);
                if (parent == null || !_folders.ContainsKey(parent))
                {
                    return Response.NotFound("Folder " + parent);
                }

                if (existing == null && Taken(parent, (string)version["name"]))
                {
                    return Response.Error(HttpStatusCode.Conflict, "NAME_CONFLICT", $"'{(string)version["name"]}' already exists in the folder");
                }

                lineageUrn ??= "urn:adsk.wipprod:dm.lineage:" + Guid.NewGuid().ToString("N");
                int number = existing == null ? 1 : (int)existing["versionedFile"]["versionNumber"] + 1;
                var now = DateTimeOffset.UtcNow;
                lineage["urn"] = lineageUrn;
                lineage["parentFolderUrn"] = parent;
                lineage["tipVersionUrn"] = $"urn:adsk.wipprod:fs.file:vf.{lineageUrn.Split(':').Last()}?version={number}";
                version["urn"] = lineage["tipVersionUrn"];
                version["lineageUrn"] = lineageUrn;
                version["versionNumber"] = number;
                version["fileSize"] = _server.Oss.Content((string)version["storageUrn"])?.LongLength ?? (long?)version["fileSize"] ?? 0;
                version["createTime"] = existing?["versionedFile"]["createTime"] ?? now;
                version["lastModifiedTime"] = now;
                var entry = new JObject { ["versionedFile"] = version, ["lineage"] = lineage };
                _lineages[lineageUrn] = entry;
                made.Add(entry);
            }

            return Response.Json(new JObject { ["lineageAndVersions"] = made, ["aggregateResults"] = new JArray() });
        }

        private Response Rename(JObject body)
        {
            var urn = (string)body["urn"] ?? "";
            if (_folders.TryGetValue(urn, out var folder))
            {
                if (Taken((string)folder["parentFolderUrn"], (string)body["newName"]))
                {
                    return Response.Error(HttpStatusCode.Conflict, "NAME_CONFLICT", $"'{(string)body["newName"]}' already exists in the folder");
                }

                folder["name"] = (string)body["newName"];
                folder["title"] = (string)body["newTitle"] ?? (string)body["newName"];
                folder["lastModifiedTime"] = DateTimeOffset.UtcNow;
                return Response.Json(new JObject { ["folder"] = folder });
            }

            var entry = _lineages.Values.FirstOrDefault(l => string.Equals((string)l["lineage"]["urn"], urn, StringComparison.OrdinalIgnoreCase)
                || string.Equals((string)l["versionedFile"]["urn"], urn, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
            {
                return Response.NotFound("Entity " + urn);
            }

            if (Taken((string)entry["lineage"]["parentFolderUrn"], (string)body["newName"]))
            {
                return Response.Error(HttpStatusCode.Conflict, "NAME_CONFLICT", $"'{(string)body["newName"]}' already exists in the folder");
            }

            entry["versionedFile"]["name"] = (string)body["newName"];
            entry["versionedFile"]["title"] = (string)body["newTitle"] ?? (string)body["newName"];
            entry["lineage"]["title"] = (string)body["newLineageTitle"] ?? (string)entry["lineage"]["title"];
            entry["versionedFile"]["lastModifiedTime"] = DateTimeOffset.UtcNow;
            return Response.Json(new JObject { ["versionedFile"] = entry });
        }

        /// <summary>A criterion {"operator","property":{"name"},"value"} on entityType (FOLDER or FILE), title or name.</summary>
        private static bool Matches(JObject entry, JObject criterion)
        {
            var property = ((string)criterion["property"]?["name"] ?? "").ToLowerInvariant();
            var entity = entry["lineage"] == null ? entry : (JObject)entry["versionedFile"];
            var actual = property == "entitytype" ? (entry["lineage"] == null ? "FOLDER" : "FILE") : (string)entity[property];
            var equal = string.Equals(actual, (string)criterion["value"], property == "entitytype" ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
            return (string)criterion["operator"] == "NotEqual" ? !equal : equal;
        }

        private bool Taken(string parent, string name)
            => parent != null && (_folders.Values.Any(f => string.Equals((string)f["parentFolderUrn"], parent, StringComparison.OrdinalIgnoreCase) && string.Equals((string)f["name"], name, StringComparison.OrdinalIgnoreCase))
                || _lineages.Values.Any(l => string.Equals((string)l["lineage"]["parentFolderUrn"], parent, StringComparison.OrdinalIgnoreCase) && string.Equals((string)l["versionedFile"]["name"], name, StringComparison.OrdinalIgnoreCase)));
    }
}
