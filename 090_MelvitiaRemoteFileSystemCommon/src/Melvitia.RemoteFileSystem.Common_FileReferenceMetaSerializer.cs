/*
 * Converts reference metadata to and from a JSON array of key-value pairs using Newtonsoft.Json.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Melvitia.RemoteFileSystem.Common
{
    internal sealed class FileReferenceMetaSerializer : Contracts.IFileReferenceMetaSerializer
    {
        public string Serialize(Contracts.IFileReferenceMeta metaData)
        {
            var kvps = (IEnumerable<KeyValuePair<string, object>>)metaData.Metadata;
            return JsonConvert.SerializeObject(kvps);
        }

        public Contracts.IFileReferenceMeta Deserialize(string jsonStr)
        {
            // JSON that deserializes to null, such as "null", gives empty metadata instead of
            // null.
            var kvps = JsonConvert.DeserializeObject<IEnumerable<KeyValuePair<string, object>>>(jsonStr) ?? System.Array.Empty<KeyValuePair<string, object>>();
            return new FileReferenceMeta(kvps);   
        }
    }
}
