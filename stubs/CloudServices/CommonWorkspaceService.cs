// Stand-in for the cloud services: the CommonWorkspace routes (hubs, projects) with offset paging.
// Hubs and projects are added with POST cw/hubs and POST cw/projects (the stand-in's own seeding routes).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class CommonWorkspaceService
    {
        private readonly CloudServer _server;
        private readonly List<JObject> _hubs = new List<JObject>();
        private readonly List<JObject> _projects = new List<JObject>();

        public CommonWorkspaceService(CloudServer server)
        {
            _server = server;
        }

        public Response Handle(Request request)
        {
            var s = request.Segments;
            if (s.Length == 2 && request.Method == "POST" && (s[1] == "hubs" || s[1] == "projects"))
            {
                var entity = (JObject)request.Json;
                entity["id"] ??= (s[1] == "hubs" ? "urn:hub:" : "urn:project:") + Guid.NewGuid().ToString("N");
                if (s[1] == "projects")
                {
                    entity["hubName"] ??= _hubs.FirstOrDefault(h => (string)h["id"] == (string)entity["hubUrn"])?["hubName"];
                    entity["creationDate"] ??= DateTimeOffset.UtcNow;
                    entity["archived"] ??= false;
                }

                (s[1] == "hubs" ? _hubs : _projects).Add(entity);
                return Response.Json(entity, HttpStatusCode.Created);
            }

            if (s.Length == 2 && request.Method == "GET" && s[1] == "hubs")
            {
                return Page(request, _hubs.Where(h => Matches(h, "source", request.Query["filter[source]"])).ToList());
            }

            if (s.Length == 2 && request.Method == "GET" && s[1] == "projects")
            {
                return Page(request, _projects.Where(p => Matches(p, "source", request.Query["filter[source]"]) && Matches(p, "hubUrn", request.Query["filter[hubUrn]"])).ToList());
            }

            if (s.Length == 3 && request.Method == "GET" && s[1] == "projects")
            {
                var project = _projects.FirstOrDefault(p => (string)p["id"] == s[2]);
                return project == null ? Response.NotFound("Project " + s[2]) : Response.Json(project);
            }

            return Response.NotFound("Route");
        }

        private static bool Matches(JObject entity, string field, string filter) => string.IsNullOrEmpty(filter) || (string)entity[field] == filter;

        private Response Page(Request request, List<JObject> all)
        {
            int limit = Math.Min(int.TryParse(request.Query["limit"], out var l) ? l : 10, _server.MaxPageSize);
            int offset = int.TryParse(request.Query["offset"], out var o) ? o : 0;
            var results = all.Skip(offset).Take(limit).ToList();
            string nextUrl = null;
            if (offset + limit < all.Count)
            {
                var query = System.Web.HttpUtility.ParseQueryString(request.Url.Query);
                query["limit"] = limit.ToString(CultureInfo.InvariantCulture);
                query["offset"] = (offset + limit).ToString(CultureInfo.InvariantCulture);
                nextUrl = request.Url.GetLeftPart(UriPartial.Path) + "?" + query;
            }

            return Response.Json(new JObject
            {
                ["pagination"] = new JObject { ["limit"] = limit, ["offset"] = offset, ["totalResults"] = all.Count, ["nextUrl"] = nextUrl },
                ["results"] = new JArray(results),
            });
        }
    }
}
