// Stand-in for the cloud services: the JSON:API routes under a360/ (GET hubs with filter[edition] and page[size]/page[number],
// hubs/{id}, hubs/{id}/projects paged, projects/{id}, folders/{id}, folders/{id}/contents, items/{id}, items/{id}/versions paged
// (latest first), items/{id}/tip, items/{id}/parent, versions/{id}), answered from the hubs, projects, folders, items and versions
// the data-management routes hold; unknown routes and ids as JSON:API errors.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class A360Service
    {
        private readonly CloudServer _server;
        private readonly DmService _dm;

        public A360Service(CloudServer server, DmService dm)
        {
            _server = server;
            _dm = dm;
        }

        public Response Handle(Request request)
        {
            var s = request.Segments;
            if (request.Method != "GET" || s.Length < 2)
            {
                return NoRoute();
            }

            if (s.Length == 2 && s[1] == "hubs")
            {
                var editions = request.Query["filter[edition]"]?.Split(',');
                return Page(request, _dm.Of("hubs").Where(h => editions == null || editions.Contains((string)h["attributes"]["edition"])).ToList());
            }

            if (s.Length == 4 && s[1] == "hubs" && s[3] == "projects")
            {
                return Found(s[2], "hubs", out _) ?? Page(request, _dm.Of("projects").Where(p => (string)p["attributes"]["hubId"] == s[2]).ToList());
            }

            if (s.Length == 4 && s[1] == "folders" && s[3] == "contents")
            {
                return Found(s[2], "folders", out _) ?? Page(request, _dm.Children(s[2], null).ToList());
            }

            if (s.Length == 3 && new[] { "hubs", "projects", "folders", "items", "versions" }.Contains(s[1]))
            {
                return Found(s[2], s[1], out var entity) ?? Response.Json(new JObject { ["data"] = Resource(entity) });
            }

            if (s.Length == 4 && s[1] == "items" && new[] { "versions", "tip", "parent" }.Contains(s[3]))
            {
                return Found(s[2], "items", out var item) ?? (s[3] == "versions"
                    ? Page(request, _dm.Of("versions").Where(v => (string)v["attributes"]["itemUrn"] == (string)item["id"]).OrderByDescending(v => (int)v["attributes"]["versionNumber"]).ToList())
                    : Response.Json(new JObject { ["data"] = Resource(_dm.Entity((string)(s[3] == "tip" ? item["attributes"]["tipVersion"]["id"] : item["attributes"]["parentFolderUrn"]))) }));
            }

            return NoRoute();
        }

        private static Response NoRoute() => DmService.Error(HttpStatusCode.NotFound, "ERR_NOT_FOUND", "Route was not found");

        private Response Found(string id, string type, out JObject entity)
        {
            entity = _dm.Entity(id);
            if (entity != null && (string)entity["type"] == type)
            {
                return null;
            }

            return DmService.Error(HttpStatusCode.NotFound, "ERR_NOT_FOUND", $"The {type.TrimEnd('s')} '{id}' was not found");
        }

        /// <summary>One page of the resources, with an absolute "next" link (the same query, the next page) while more follow.</summary>
        private Response Page(Request request, List<JObject> all)
        {
            int size = Math.Min(int.TryParse(request.Query["page[size]"], out var z) && z > 0 ? z : _server.MaxPageSize, _server.MaxPageSize);
            int number = int.TryParse(request.Query["page[number]"], out var n) ? n : 0;
            var links = new JObject { ["self"] = request.Url.AbsoluteUri };
            if ((number + 1) * size < all.Count)
            {
                var query = request.Query.AllKeys.Where(k => k != "page[size]" && k != "page[number]").Select(k => Uri.EscapeDataString(k) + "=" + Uri.EscapeDataString(request.Query[k]))
                    .Concat(new[] { $"page%5Bsize%5D={size}", $"page%5Bnumber%5D={number + 1}" });
                links["next"] = request.Url.GetLeftPart(UriPartial.Path) + "?" + string.Join("&", query);
            }

            return Response.Json(new JObject { ["data"] = new JArray(all.Skip(number * size).Take(size).Select(Resource)), ["links"] = links, ["included"] = new JArray() });
        }

        private JObject Resource(JObject entity)
        {
            var a = (JObject)entity["attributes"];
            var type = (string)entity["type"];
            var tip = a["tipVersion"] as JObject;
            var attributes = new JObject
            {
                ["name"] = (string)(tip?["name"] ?? a["name"]),
                ["created"] = a["createTime"]?.ToObject<DateTimeOffset>().ToString("o"),
                ["extensionType"] = (string)a["extensionType"],
            };
            var relationships = new JObject();
            switch (type)
            {
                case "hubs":
                    attributes["edition"] = (string)a["edition"];
                    break;
                case "projects":
                    relationships["hub"] = Link("hubs", (string)a["hubId"]);
                    relationships["rootFolder"] = Link("folders", (string)a["rootFolderUrn"]);
                    break;
                case "folders":
                    attributes["hidden"] = (bool?)a["hidden"];
                    relationships["parent"] = Link("folders", (string)a["parentFolderUrn"]);
                    break;
                case "items":
                    attributes["hidden"] = (bool?)a["hidden"];
                    attributes["version"] = (int?)tip?["versionNumber"];
                    attributes["size"] = ((long?)tip?["storageSize"])?.ToString();
                    relationships["parent"] = Link("folders", (string)a["parentFolderUrn"]);
                    relationships["tip"] = Link("versions", (string)tip?["id"]);
                    break;
                case "versions":
                    attributes["version"] = (int?)a["versionNumber"];
                    attributes["size"] = ((long?)a["storageSize"])?.ToString();
                    relationships["item"] = Link("items", (string)a["itemUrn"]);
                    break;
            }

            return new JObject { ["type"] = type, ["id"] = entity["id"], ["attributes"] = attributes, ["relationships"] = relationships };
        }

        private static JObject Link(string type, string id) => new JObject { ["data"] = id == null ? null : new JObject { ["type"] = type, ["id"] = id } };
    }
}
