// Stand-in for the cloud services: derivatives of registered designs. Under derivatives/, POST derivatives/{Operation}
// (RegisterDesign, GetManifest, GetThumbnail); under md/, GET md/designdata/formats, md/designdata/{base64url urn}/manifest
// and .../thumbnail. A design's manifest has one successful node per export asked for ("svf" when none), each with one
// resource; an export must be one of the formats served. Thumbnails are not made: a registered design answers 204, an
// unknown one 404.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class DerivativeService
    {
        /// <summary>The output formats made, each with the input file types it is made from.</summary>
        private static readonly Dictionary<string, string[]> Formats = new Dictionary<string, string[]>
        {
            ["svf"] = new[] { "dwg", "dwf", "ipt", "iam", "rvt", "nwd", "sldprt", "sldasm", "step", "stp" },
            ["obj"] = new[] { "ipt", "iam", "step", "stp" },
            ["thumbnail"] = new[] { "dwg", "ipt", "iam", "rvt" },
        };

        private readonly Dictionary<string, List<string>> _designs = new Dictionary<string, List<string>>(StringComparer.Ordinal);

        public Response Handle(Request request)
        {
            if (request.Method != "POST" || request.Segments.Length != 2)
            {
                return Response.NotFound("Route");
            }

            var body = (JObject)request.Json;
            var design = (string)body["urn"] ?? "";
            switch (request.Segments[1])
            {
                case "RegisterDesign":
                    return Register(body);
                case "GetManifest":
                    return _designs.TryGetValue(design, out var roles) ? Response.Json(Manifest(design, roles, "children")) : Response.NotFound("Design " + design);
                case "GetThumbnail":
                    return _designs.ContainsKey(design) ? Response.Empty() : Response.NotFound("Design " + design);
                default:
                    return Response.NotFound("Route");
            }
        }

        /// <summary>md/designdata/formats, md/designdata/{urn}/manifest and md/designdata/{urn}/thumbnail (GET).</summary>
        public Response HandleDesignData(Request request)
        {
            var s = request.Segments;
            if (request.Method != "GET" || s.Length < 3 || s[1] != "designdata")
            {
                return Response.NotFound("Route");
            }

            if (s.Length == 3 && s[2] == "formats")
            {
                return Response.Json(new JObject { ["formats"] = JObject.FromObject(Formats) });
            }

            var design = Decode(s[2]);
            if (design == null || !_designs.TryGetValue(design, out var roles))
            {
                return Response.NotFound("Design " + s[2]);
            }

            switch (s.Length == 4 ? s[3] : null)
            {
                case "manifest":
                    var manifest = Manifest(design, roles, "derivatives");
                    manifest["urn"] = s[2];
                    return Response.Json(manifest);
                case "thumbnail":
                    return Response.Empty();
                default:
                    return Response.NotFound("Route");
            }
        }

        private Response Register(JObject body)
        {
            var design = (string)body["body"]?["design"];
            if (string.IsNullOrEmpty(design))
            {
                return Response.Error(HttpStatusCode.BadRequest, "BAD_INPUT", "The registration names no design");
            }

            var exports = (body["body"]["registerType"]?["export"] as JObject)?.Properties().Select(p => p.Name).ToList();
            var unknown = exports?.FirstOrDefault(e => !Formats.ContainsKey(e));
            if (unknown != null)
            {
                return Response.Error(HttpStatusCode.BadRequest, "BAD_INPUT", $"'{unknown}' is not a format made");
            }

            if (_designs.ContainsKey(design) && (bool?)body["force"] != true)
            {
                return Response.Json(new JObject { ["result"] = "success" });
            }

            _designs[design] = exports?.Count > 0 ? exports : new List<string> { "svf" };
            return Response.Json(new JObject { ["result"] = "created" }, HttpStatusCode.Created);
        }

        private static JObject Manifest(string design, List<string> roles, string childrenName) => new JObject
        {
            ["type"] = "manifest",
            ["status"] = "success",
            ["progress"] = "complete",
            [childrenName] = new JArray(roles.Select(role => new JObject
            {
                ["outputType"] = role,
                ["type"] = "geometry",
                ["role"] = role,
                ["status"] = "success",
                ["progress"] = "complete",
                ["children"] = new JArray(new JObject
                {
                    ["guid"] = role + ".resource",
                    ["type"] = "resource",
                    ["role"] = role,
                    ["status"] = "success",
                    ["urn"] = $"{design}/output/{role}",
                    ["mime"] = "application/octet-stream",
                }),
            })),
        };

        /// <summary>URL-safe base64 without padding, back to the text it encodes; null when it is not base64.</summary>
        private static string Decode(string encoded)
        {
            var base64 = encoded.Replace('-', '+').Replace('_', '/');
            base64 += new string('=', (4 - base64.Length % 4) % 4);
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
