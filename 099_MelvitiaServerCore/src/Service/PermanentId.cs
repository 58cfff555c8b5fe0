/*
 * Packs a provider id and an item id into one compact string and back. Serialize writes them as
 * JSON, deflates the UTF-8 bytes at the fastest level and Base64-encodes the result. Deserialize
 * runs the same steps in reverse.
 */
using System;
using System.IO.Compression;
using System.Text;
using Melvitia.Common.Utilities.IO;
using Newtonsoft.Json;

namespace Melvitia.Server.Core.Service
{
    public class PermanentId
    {
        public string ProviderId { get; set; }

        public string ItemId { get; set; }

        public static string Serialize(string permanentProviderId, string permanentItemId)
        {
            var obj = new PermanentId
                      {
                          ProviderId = permanentProviderId,
                          ItemId = permanentItemId
                      };
            var json = JsonConvert.SerializeObject(obj);
            return StringCompression.Deflate(json, Encoding.UTF8.GetBytes, Convert.ToBase64String, CompressionLevel.Fastest);
        }

        public static PermanentId Deserialize(string encodedId)
        {
            // Decoding reverses Serialize step for step, so only strings produced by Serialize
            // round-trip to the same two ids.
            return JsonConvert.DeserializeObject<PermanentId>(StringCompression.DeflateDecompress(encodedId, Convert.FromBase64String, Encoding.UTF8.GetString));
        }
    }
}
