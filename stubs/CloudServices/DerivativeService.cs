// Stand-in for the cloud services: derivatives of registered designs. Under derivatives/, POST derivatives/{Operation}
// (RegisterDesign, GetManifest, GetThumbnail, GetEndpoints, GetDerivativeContent, CheckDerivativeContent,
// GetViewingDerivative); under md/, GET md/designdata/formats, md/designdata/{base64url urn}/manifest,
// .../manifest/{resource urn} (the resource's content) and .../thumbnail. A design's manifest has one successful node
// per export asked for ("svf" when none), each with one resource ("{design}/output/{role}"; under md/
// "urn:adsk.viewing:fs.file:{base64url urn}/output/{role}"); an export must be one of the formats served. Thumbnails
// are not made: a registered design answers 204, an unknown one 404. An export is named as a property of "export" or
// as {"to":[{"type","advanced"}]}, whose advanced_options_id the resource carries. A design lives in the region its
// registration's "region" header names (US when none); its content is served only to requests whose "region" header
// (US when none) names that region.
// A resource's content is a short text naming it; a package is a zip of that content and a file list.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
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
            ["atfx"] = new[] { "ipt", "iam", "step", "stp", "sldprt", "sldasm" },
        };

        private readonly Dictionary<string, List<string>> _designs = new Dictionary<string, List<string>>(StringComparer.Ordinal);

        /// <summary>The advanced options id of each export, by "{design}/output/{role}".</summary>
        private readonly Dictionary<string, string> _optionsIds = new Dictionary<string, string>(StringComparer.Ordinal);

        private readonly Dictionary<string, string> _regions = new Dictionary<string, string>(StringComparer.Ordinal);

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
                    return Register(body, request.Headers["region"] ?? "US");
                case "GetManifest":
                    return _designs.TryGetValue(design, out var roles) ? Response.Json(Manifest(design, roles, "children", design)) : Response.NotFound("Design " + design);
                case "GetThumbnail":
                    return _designs.ContainsKey(design) ? Response.Empty() : Response.NotFound("Design " + design);
                case "GetEndpoints":
                    return _regions.TryGetValue(design, out var region)
                        ? Response.Json(new JObject { ["apigee"] = new JObject { ["headers"] = new JObject { ["region"] = region } } })
                        : Response.NotFound("Design " + design);
                case "CheckDerivativeContent":
                    return FindResource(Uri.UnescapeDataString(design), out _, out _) ? Response.Empty(HttpStatusCode.OK) : Response.NotFound("Derivative " + design);
                case "GetDerivativeContent":
                    return Content(Uri.UnescapeDataString(design), request.Headers["region"] ?? "US");
                case "GetViewingDerivative":
                    return Viewing((string)body["derivativeUrn"] ?? "", (bool?)body["package"] == true);
                default:
                    return Response.NotFound("Route");
            }
        }

        /// <summary>md/designdata/formats, md/designdata/{urn}/manifest[/{resource urn}] and md/designdata/{urn}/thumbnail (GET).</summary>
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

            var resources = "urn:adsk.viewing:fs.file:" + s[2];
            if (s.Length > 4 && s[3] == "manifest")
            {
                var urn = string.Join("/", s.Skip(4));
                var role = roles.FirstOrDefault(r => urn == $"{resources}/output/{r}");
                return role == null ? Response.NotFound("Derivative " + urn) : BlobStore.Content(ContentOf(design, role), request.Headers["Range"]);
            }

            switch (s.Length == 4 ? s[3] : null)
            {
                case "manifest":
                    var manifest = Manifest(design, roles, "derivatives", resources);
                    manifest["urn"] = s[2];
                    return Response.Json(manifest);
                case "thumbnail":
                    return Response.Empty();
                default:
                    return Response.NotFound("Route");
            }
        }

        private Response Register(JObject body, string region)
        {
            var design = (string)body["body"]?["design"];
            if (string.IsNullOrEmpty(design))
            {
                return Response.Error(HttpStatusCode.BadRequest, "BAD_INPUT", "The registration names no design");
            }

            var export = (body["body"]["registerType"] as JObject)?["export"] as JObject;
            var targets = export?["to"] is JArray to
                ? to.OfType<JObject>().Select(t => (Role: ((string)t["type"] ?? "").ToLowerInvariant(), OptionsId: (string)(t["advanced"] as JObject)?["advanced_options_id"])).ToList()
                : export?.Properties().Select(p => (Role: p.Name, OptionsId: (string)null)).ToList();
            var exports = targets?.Select(t => t.Role).ToList();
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
            _regions[design] = region;
            foreach (var target in targets ?? new List<(string Role, string OptionsId)>())
            {
                _optionsIds[$"{design}/output/{target.Role}"] = target.OptionsId;
            }

            return Response.Json(new JObject { ["result"] = "created" }, HttpStatusCode.Created);
        }

        private JObject Manifest(string design, List<string> roles, string childrenName, string resources) => new JObject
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
                    ["urn"] = $"{resources}/output/{role}",
                    ["mime"] = role == "svf" ? "application/autodesk-svf" : "application/octet-stream",
                    ["advanced_options_id"] = _optionsIds.TryGetValue($"{design}/output/{role}", out var optionsId) ? optionsId : null,
                }),
            })),
        };

        /// <summary>Splits "{design}/output/{role}" and tells whether that design has that export.</summary>
        private bool FindResource(string urn, out string design, out string role)
        {
            var at = urn.LastIndexOf("/output/", StringComparison.Ordinal);
            design = at < 0 ? "" : urn.Substring(0, at);
            role = at < 0 ? "" : urn.Substring(at + "/output/".Length);
            return _designs.TryGetValue(design, out var roles) && roles.Contains(role);
        }

        private static byte[] ContentOf(string design, string role) => Encoding.UTF8.GetBytes($"{role} derivative of {design}");

        private Response Content(string urn, string region)
        {
            if (!FindResource(urn, out var design, out var role))
            {
                return Response.NotFound("Derivative " + urn);
            }

            if (!string.Equals(_regions[design], region, StringComparison.OrdinalIgnoreCase))
            {
                return Response.NotFound($"Derivative {urn} in region {region}");
            }

            return new Response(HttpStatusCode.OK, ContentOf(design, role), "application/octet-stream");
        }

        private Response Viewing(string urn, bool package)
        {
            if (!FindResource(urn, out var design, out var role))
            {
                return Response.NotFound("Derivative " + urn);
            }

            if (!package)
            {
                return new Response(HttpStatusCode.OK, ContentOf(design, role), "application/octet-stream");
            }

            using var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                var name = urn.Substring(urn.LastIndexOf('/') + 1);
                using (var entry = archive.CreateEntry($"{role}/{name}").Open())
                {
                    var content = ContentOf(design, role);
                    entry.Write(content, 0, content.Length);
                }

                using (var writer = new StreamWriter(archive.CreateEntry($"{role}/files.json").Open()))
                {
                    writer.Write(new JArray(name).ToString(Formatting.None));
                }
            }

            return new Response(HttpStatusCode.OK, zip.ToArray(), "application/zip");
        }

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
