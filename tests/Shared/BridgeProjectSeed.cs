using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Melvitia.Tests.Shared
{
    /// <summary>
    /// A Fusion project's L2FS file system on the cloud stand-in, seeded through its own routes: a folder Drawings holding
    /// plan.txt, and bridge-notes.txt at the root (start-upload, signed PUT, complete-upload).
    /// </summary>
    public sealed class BridgeProjectSeed
    {
        private BridgeProjectSeed(string l2fsUrl, string rootId, string drawingsId)
        {
            L2fsUrl = l2fsUrl;
            RootId = rootId;
            DrawingsId = drawingsId;
        }

        public string L2fsUrl { get; }

        /// <summary>The file system's root folder: the project's sourceId.</summary>
        public string RootId { get; }

        public string DrawingsId { get; }

        public static async Task<BridgeProjectSeed> SeedAsync(Uri server, string collection, string fileSystem)
        {
            using var http = new HttpClient();
            var l2fs = new Uri(server, "l2fs/collections/" + collection + "/filesystems/" + fileSystem);
            async Task<JObject> PostAsync(string action, object body)
            {
                var response = await http.PostAsync(l2fs + action, new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
                response.EnsureSuccessStatusCode();
                return JObject.Parse(await response.Content.ReadAsStringAsync());
            }

            async Task UploadAsync(string name, string parent, string content)
            {
                var upload = await PostAsync("/files:start-upload", new { uploadWithSignedUrl = true });
                (await http.PutAsync((string)upload["urls"][0], new StringContent(content))).EnsureSuccessStatusCode();
                await PostAsync("/files:complete-upload", new
                {
                    uploadId = (string)upload["uploadId"],
                    components = new { itemProperties = new { parentFolderId = parent, name }, fileProperties = new { fileType = "txt", mimeType = "text/plain" } },
                });
            }

            var root = (string)JObject.Parse(await http.GetStringAsync(l2fs))["$value"]["components"]["rootFolderId"]["id"];
            var drawings = (string)(await PostAsync("/folders", new { components = new { itemProperties = new { parentFolderId = root, name = "Drawings" } } }))["id"];
            await UploadAsync("bridge-notes.txt", root, "hello from the Bridge project");
            await UploadAsync("plan.txt", drawings, "the plan");
            return new BridgeProjectSeed(l2fs.ToString(), root, drawings);
        }
    }
}
