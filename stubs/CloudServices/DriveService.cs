// Stand-in for the cloud services: the drive service under drive/. GET drive gives the calling user's drive (the user is
// the bearer token; 404 when the user has none) and GET drive/collections/{id}/shares/private/shared-with-me the items
// shared with that user from other drives. Drives and shares are added with POST drive/_drives {"user", "collectionId",
// "rootFolderId" (the root folder's urn in URL-safe base64), ...} and POST drive/_shares {"user", "id", "attributes"}
// (the stand-in's own seeding routes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class DriveService
    {
        private readonly Dictionary<string, JObject> _drives = new Dictionary<string, JObject>(StringComparer.Ordinal);
        private readonly List<JObject> _shares = new List<JObject>();

        public Response Handle(Request request)
        {
            var s = request.Segments;
            if (request.Is("POST", 2) && s[1] == "_drives")
            {
                var drive = (JObject)request.Json;
                var user = (string)drive["user"] ?? throw new ArgumentException("A drive needs its user.");
                drive.Remove("user");
                drive["userId"] ??= user;
                drive["collectionId"] ??= "co." + Guid.NewGuid().ToString("N");
                drive["rootFolderId"] ??= Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("urn:adsk.wipprod:fs.folder:co." + Guid.NewGuid().ToString("N"))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
                drive["driveLicenseValid"] ??= true;
                drive["pollingInterval"] ??= "00:05:00";
                drive["readOperationMaxSize"] ??= 100;
                drive["writeOperationMaxSize"] ??= 100;
                drive["pageItemMaxSize"] ??= 200;
                drive["pageItemDefaultSize"] ??= 50;
                drive["driveWebUrl"] ??= "https://127.0.0.1/drive/" + (string)drive["collectionId"];
                drive["sharedDrives"] ??= new JArray();
                _drives[user] = drive;
                return Response.Json(drive, HttpStatusCode.Created);
            }

            if (request.Is("POST", 2) && s[1] == "_shares")
            {
                var share = (JObject)request.Json;
                share["id"] ??= Guid.NewGuid().ToString("N");
                _shares.Add(share);
                return Response.Json(share, HttpStatusCode.Created);
            }

            if (request.Is("GET", 1))
            {
                return _drives.TryGetValue(request.User, out var drive)
                    ? Response.Json(new JObject { ["data"] = new JObject { ["type"] = "drives", ["id"] = drive["collectionId"], ["attributes"] = drive } })
                    : Response.NotFound("Drive of " + request.User);
            }

            if (request.Is("GET", 6) && s[1] == "collections" && s[3] == "shares" && s[4] == "private" && s[5] == "shared-with-me")
            {
                var collection = Uri.UnescapeDataString(s[2]);
                if (!_drives.TryGetValue(request.User, out var drive) || (string)drive["collectionId"] != collection)
                {
                    return Response.Error(HttpStatusCode.Forbidden, "FORBIDDEN", "Collection " + collection + " is not the user's");
                }

                var items = _shares.Where(x => (string)x["user"] == request.User)
                    .Select(x => new JObject { ["type"] = "items", ["id"] = x["id"], ["attributes"] = x["attributes"] });
                return Response.Json(new JObject { ["data"] = new JArray(items) });
            }

            return Response.NotFound("Route");
        }
    }
}
